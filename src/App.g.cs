// What the XAML build generates from App.xaml.
namespace DiagramRIA
{
    public partial class App
    {
        public void InitializeComponent()
        {
            System.Windows.Application.LoadComponent(this, new System.Uri("/DiagramRIA;component/App.xaml", System.UriKind.Relative));
        }
    }
}
