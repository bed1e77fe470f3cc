using System;
using System.ComponentModel;
using System.Reflection;

namespace MarketingPlatform.Client
{
    public static class Extensions
    {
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
    }
}
