// Stand-in for the browser-plugin framework: the members that the app calls, the XAML loader, and
// the plug-in's part (Application.Run), which the host calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Linq;

namespace System.Windows
{
    public class UIElement
    {
    }

    public class FrameworkElement : UIElement
    {
        internal readonly Dictionary<string, object> names = new Dictionary<string, object>();

        public object FindName(string name)
        {
            return names.GetValueOrDefault(name);
        }
    }

    public class StartupEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception exceptionObject)
        {
            ExceptionObject = exceptionObject;
        }

        public Exception ExceptionObject { get; private set; }

        public bool Handled { get; set; }
    }

    public class Deployment
    {
        public static Deployment Current { get; } = new Deployment();

        public Dispatcher Dispatcher { get; } = new Dispatcher();
    }

    public class Application
    {
        static readonly Dictionary<string, string> clrNamespaces = new Dictionary<string, string>
        {
            { "http://schemas.microsoft.com/winfx/2006/xaml/presentation", "System.Windows.Controls." },
            { "http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls." },
        };
        static readonly XNamespace xaml = "http://schemas.microsoft.com/winfx/2006/xaml";

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        /// <summary>
        /// The address the app was loaded from; relative service addresses resolve against it.
        /// </summary>
        public Uri Source { get; private set; }

        public UIElement RootVisual { get; set; }

        public event EventHandler<StartupEventArgs> Startup;

        public event EventHandler Exit;

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// Builds the elements of an embedded XAML resource ("/Assembly;component/File.xaml") into
        /// the component: a root's child becomes its Content, a Grid's children its Children, and
        /// each x:Name is registered for the component's FindName.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            using (var stream = Assembly.Load(parts[0]).GetManifestResourceStream(parts[1]))
            {
                AddChildren(component, XElement.Load(stream), component as FrameworkElement);
            }
        }

        static void AddChildren(object parent, XElement xml, FrameworkElement scope)
        {
            // Property elements such as Application.Resources hold no elements to build here.
            foreach (XElement child in xml.Elements().Where(e => !e.Name.LocalName.Contains('.')))
            {
                string typeName = clrNamespaces[child.Name.NamespaceName] + child.Name.LocalName;
                object element = Activator.CreateInstance(typeof(Application).Assembly.GetType(typeName, true));
                string name = (string)child.Attribute(xaml + "Name");
                if (name != null)
                {
                    scope.names.Add(name, element);
                }
                if (parent is UserControl control)
                {
                    control.Content = (UIElement)element;
                }
                else
                {
                    ((Grid)parent).Children.Add((UIElement)element);
                }
                AddChildren(element, child, scope);
            }
        }

        /// <summary>
        /// The plug-in's part: creates the app with its source address, raises Startup and runs
        /// the Dispatcher's queue. An exception that escapes goes to UnhandledException, and stops
        /// the run unless marked handled.
        /// </summary>
        public static Application Run(Uri source, Func<Application> create)
        {
            Application app = null;
            Handle(() => app = create());
            if (app != null)
            {
                app.Source = source;
                Handle(() => app.Startup?.Invoke(app, new StartupEventArgs()));
            }
            while (Deployment.Current.Dispatcher.queue.TryDequeue(out Action work))
            {
                Handle(work);
            }
            return app;
        }

        static void Handle(Action work)
        {
            try
            {
                work();
            }
            catch (Exception ex)
            {
                var args = new ApplicationUnhandledExceptionEventArgs(ex);
                Current?.UnhandledException?.Invoke(Current, args);
                if (!args.Handled)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// The plug-in closing the app.
        /// </summary>
        public void Close()
        {
            Exit?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace System.Windows.Controls
{
    public class UserControl : FrameworkElement
    {
        public UIElement Content { get; set; }
    }

    public class Grid : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();
    }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        internal readonly Queue<Action> queue = new Queue<Action>();

        /// <summary>
        /// Queues the work; the plug-in runs it after the current work returns.
        /// </summary>
        public void BeginInvoke(Action work)
        {
            queue.Enqueue(work);
        }
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }

    public class HtmlWindow
    {
        /// <summary>
        /// The page: shows the script on standard error, as a browser's script console would.
        /// </summary>
        public object Eval(string code)
        {
            Console.Error.WriteLine(code);
            return null;
        }
    }
}

// The app names these namespaces but uses none of their types.
namespace System.Windows.Ink
{
    class Stroke
    {
    }
}

namespace System.Windows.Media.Animation
{
    class Storyboard
    {
    }
}
