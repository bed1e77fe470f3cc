/*
 * Provides an enum-to-text lookup and UIElement extension methods that pass the calling element on
 * to ThirdLevelMenuButtonDialog for masks, messages and closing.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;

namespace MarketingPlatform.Client
{
    public static class Extensions
    {
        /// <summary>
        /// Returns the Description text of the member named by the value, or the value's ToString
        /// when there is no such member or attribute. A combined flags value shows as "A, B" and an
        /// undefined value such as 42 shows as "42", since GetMember finds no member with those
        /// names.
        /// </summary>
        public static string GetDesc(this Enum data)
        {
            MemberInfo[] memInfo = data.GetType().GetMember(data.ToString());
            if (memInfo != null && memInfo.Length > 0)
            {
                var attrs = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attrs != null && attrs.Length > 0)
                    return ((DescriptionAttribute)attrs[0]).Description;
            }
            return data.ToString();
        }

        #region IDialoger helpers for pages: each forwards to ThirdLevelMenuButtonDialog with the page itself

        public static void SetLoadingMaskVisible(this UIElement content, bool visible)
        {
            ThirdLevelMenuButtonDialog.SetLoadingMaskVisible(content, visible);
        }

        public static void SetDialogMaskVisible(this UIElement content, bool visible)
        {
            ThirdLevelMenuButtonDialog.SetDialogMaskVisible(content, visible);
        }

        /// <summary>
        /// An error stays until the user closes it; any other message closes itself.
        /// </summary>
        public static void ShowMessage(this UIElement content, string message, bool isError)
        {
            ThirdLevelMenuButtonDialog.ShowMessage(content, message, !isError);
        }

        public static void Close(this UIElement content, bool dialogResult)
        {
            ThirdLevelMenuButtonDialog.Close(content, dialogResult);
        }

        #endregion
    }
}
