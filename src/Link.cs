/*
 * Plain ILink holding a connection's source and target objects, both null until set.
 */
using Telerik.Windows.Diagrams.Core;

namespace DiagramRIA
{
    public class Link : ILink
    {
        public object Source
        {
            get;
            set;
        }
        public object Target
        {
            get;
            set;
        }
    }
}
