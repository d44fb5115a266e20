/*
 * Keeps the diagram's nodes (brands) and connections in two observable collections, exposed as the
 * graph source's items and links. The page fills the nodes once its load finishes. The node and
 * link methods accept and produce brand and link objects, and ignore links of other types. Clear
 * empties both collections.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Telerik.Windows.Diagrams.Core;
using DiagramRIA.Web;

namespace DiagramRIA
{
    public class MySource : IObservableGraphSource
    {
        private ObservableCollection<Brand> items = new ObservableCollection<Brand>();
        private ObservableCollection<Link> links = new ObservableCollection<Link>();

        #region IGraphSource Members
        public System.Collections.IEnumerable Items
        {
            get { return this.items; }
        }

        public IEnumerable<ILink> Links
        {
            get { return this.links; }
        }
        #endregion

        /// <summary>
        /// Appends rather than replaces, so calling it twice duplicates brands unless Clear runs
        /// first; each Add raises its own change notification.
        /// </summary>
        public void SetItems(IEnumerable<Brand> brands)
        {
            foreach(Brand brand in brands)
            {
                items.Add(brand);
            }
        }

        public void AddLink(ILink link)
        {
            Link obj = link as Link;
            if (obj != null)
            {
                links.Add(obj);
            }
        }

        /// <summary>
        /// Returns false when the link is not a Link or was not in the collection.
        /// </summary>
        public bool RemoveLink(ILink link)
        {
            Link obj = link as Link;
            bool removed = false;

            if (obj != null)
            {
                removed = links.Remove(obj);
            }

            return removed;
        }

        /// <summary>
        /// Builds an unattached link; an endpoint that is not a Brand stays null, e.g. a Brand
        /// source with any other target gives a link with only Source set.
        /// </summary>
        public ILink CreateLink(object source, object target)
        {
            Link link = new Link();

            Brand sourceShape = source as Brand;
            Brand targetShape = target as Brand;

            if (sourceShape != null)
            {
                link.Source = sourceShape;
            }

            if (targetShape != null)
            {
                link.Target = targetShape;
            }

            return link;
        }

        public void AddNode(object node)
        {
            Brand shape = node as Brand;
            items.Add(shape);
        }

        public bool RemoveNode(object node)
        {
            Brand shape = node as Brand;
            bool removed = false;

            if (items != null)
            {
                removed = items.Remove(shape);
            }

            return removed;
        }

        public object CreateNode(IShape shape)
        {
            return new Brand();
        }

        internal void Clear()
        {
            items.Clear();
            links.Clear();
        }
    }
}
