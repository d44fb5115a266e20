// The plug-in host's part: serves the brands on a loopback address, runs App loaded from there,
// prints the diagram and closes the app.
// Arguments: the address (default http://127.0.0.1:5080/) and the data file (default stubs/brands.json).
using System;
using System.Windows;
using DiagramRIA;
using DiagramRIA.Web;
using Telerik.Windows.Controls;
using Telerik.Windows.Diagrams.Core;

string address = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
string dataFile = args.Length > 1 ? args[1] : "stubs/brands.json";
using (new CarsDomainService(address, dataFile))
{
    Application app = Application.Run(new Uri(address), () => new App());
    var diagram = (RadDiagram)((FrameworkElement)app.RootVisual).FindName("diagram");
    Console.WriteLine(diagram.Shapes.Count + " shapes, " + diagram.Connections.Count + " connections");
    foreach (Brand brand in diagram.Shapes)
    {
        Console.WriteLine("shape: " + brand.Id + " " + brand.Brand1 + " (" + brand.Country + ")");
    }
    foreach (ILink link in diagram.Connections)
    {
        Console.WriteLine("connection: " + ((Brand)link.Source)?.Brand1 + " -> " + ((Brand)link.Target)?.Brand1);
    }
    app.Close();
}
