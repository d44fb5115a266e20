using System.Diagnostics.CodeAnalysis;
using System.ServiceModel.DomainServices.Client.ApplicationServices;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace DiagramRIA
{
    /// <summary>
    /// This is the primary, domain specific WebContext class for the application.
    /// </summary>
    public sealed class WebContext : WebContextBase
    {
        /// <summary>
        /// Gets the current <see cref="WebContext"/> instance.
        /// </summary>
        public new static WebContext Current
        {
            // The cast throws if the current context was registered as a different WebContextBase
            // subclass.
            get { return (WebContext)WebContextBase.Current; }
        }
    }
}
