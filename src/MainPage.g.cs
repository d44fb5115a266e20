// What the XAML build generates from MainPage.xaml.
namespace DiagramRIA
{
    public partial class MainPage
    {
        internal System.Windows.Controls.Grid LayoutRoot;
        internal Telerik.Windows.Controls.RadDiagram diagram;

        public void InitializeComponent()
        {
            System.Windows.Application.LoadComponent(this, new System.Uri("/DiagramRIA;component/MainPage.xaml", System.UriKind.Relative));
            this.LayoutRoot = (System.Windows.Controls.Grid)this.FindName("LayoutRoot");
            this.diagram = (Telerik.Windows.Controls.RadDiagram)this.FindName("diagram");
        }
    }
}
