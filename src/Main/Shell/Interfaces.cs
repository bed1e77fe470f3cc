using System;
using System.ComponentModel;

namespace MarketingPlatform.Client
{
    /// <summary>
    /// A page that loads its data itself; its host calls Refresh after the page is shown.
    /// </summary>
    public interface IRefreshable
    {
        void Refresh(Action completedCallback = null);
    }

    /// <summary>
    /// A page that takes the host's data before it is shown; it loads once, however often it is called.
    /// </summary>
    public interface IInitializable
    {
        void Initialize(object data = null);
    }

    /// <summary>
    /// A page that may cancel the closing of the dialog that hosts it.
    /// </summary>
    public interface IClosable
    {
        void Closing(CancelEventArgs e);
    }
}
