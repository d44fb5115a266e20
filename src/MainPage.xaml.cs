/*
 * Builds the page, gives the diagram an empty graph source, then starts an asynchronous brand load
 * and copies the loaded entity set into that source when the load completes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.ServiceModel.DomainServices.Client;
using DiagramRIA.Web;

namespace DiagramRIA
{
    public partial class MainPage : UserControl
    {
        EntitySet<Brand> items;
        MySource source;
        
        public MainPage()
        {
            InitializeComponent();

            source = new MySource();
            diagram.GraphSource = source;

            CarsDomainContext domainContext = new CarsDomainContext();
            // The load fills this same entity set, so the completion handler reads the results
            // from it.
            items = domainContext.Brands;
            LoadOperation<Brand> op = domainContext.Load(domainContext.GetBrandsQuery());
            op.Completed += new EventHandler(LoadCompleted);
        }

        private void LoadCompleted(object sender, EventArgs e)
        {
            source.SetItems(items);
        }

    }
}
