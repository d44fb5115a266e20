// Stand-in for the diagram control: the graph source interfaces, and a RadDiagram that shows a
// source's items as shapes and its links as connections, and turns the user's gestures into the
// source's calls.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using Telerik.Windows.Diagrams.Core;

namespace Telerik.Windows.Diagrams.Core
{
    public interface IShape
    {
    }

    public interface ILink
    {
        object Source { get; set; }

        object Target { get; set; }
    }

    public interface IGraphSource
    {
        IEnumerable Items { get; }

        IEnumerable<ILink> Links { get; }
    }

    public interface IObservableGraphSource : IGraphSource
    {
        void AddLink(ILink link);

        bool RemoveLink(ILink link);

        ILink CreateLink(object source, object target);

        void AddNode(object node);

        bool RemoveNode(object node);

        object CreateNode(IShape shape);
    }
}

namespace Telerik.Windows.Controls
{
    public class RadDiagramShape : IShape
    {
    }

    public class RadDiagram : FrameworkElement
    {
        IGraphSource graphSource;

        /// <summary>
        /// The items shown as shapes.
        /// </summary>
        public List<object> Shapes { get; } = new List<object>();

        /// <summary>
        /// The links shown as connections.
        /// </summary>
        public List<ILink> Connections { get; } = new List<ILink>();

        public IGraphSource GraphSource
        {
            get { return graphSource; }
            set
            {
                graphSource = value;
                Follow(value.Items, Shapes);
                Follow(value.Links, Connections);
            }
        }

        static void Follow<T>(IEnumerable from, List<T> to)
        {
            to.Clear();
            foreach (T item in from)
            {
                to.Add(item);
            }
            if (from is INotifyCollectionChanged observable)
            {
                observable.CollectionChanged += (sender, e) =>
                {
                    if (e.Action == NotifyCollectionChangedAction.Reset)
                    {
                        to.Clear();
                    }
                    foreach (T item in e.OldItems ?? new T[0])
                    {
                        to.Remove(item);
                    }
                    foreach (T item in e.NewItems ?? new T[0])
                    {
                        to.Add(item);
                    }
                };
            }
        }

        IObservableGraphSource Editable
        {
            get { return (IObservableGraphSource)graphSource; }
        }

        /// <summary>
        /// The user adds a shape.
        /// </summary>
        public object AddShape()
        {
            object node = Editable.CreateNode(new RadDiagramShape());
            Editable.AddNode(node);
            return node;
        }

        /// <summary>
        /// The user deletes a shape.
        /// </summary>
        public bool RemoveShape(object node)
        {
            return Editable.RemoveNode(node);
        }

        /// <summary>
        /// The user draws a connection between two ends.
        /// </summary>
        public ILink AddConnection(object source, object target)
        {
            ILink link = Editable.CreateLink(source, target);
            Editable.AddLink(link);
            return link;
        }

        /// <summary>
        /// The user deletes a connection.
        /// </summary>
        public bool RemoveConnection(ILink link)
        {
            return Editable.RemoveLink(link);
        }
    }
}
