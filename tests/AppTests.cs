/*
 * Runs App end to end, as the host does, against a CarsDomainService that serves a temporary data
 * file, then inspects the MainPage it returns. Start drives each case: it picks a free port,
 * starts the service and calls Application.Run, which empties the dispatcher queue before it
 * returns, so each load has finished before the service is disposed. The cases cover the page's
 * element tree, the merging of rows by identity, a failed load reported as a page script, diagram
 * gestures passed into MySource, what MySource does with other types, and WebContext.Current.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel.DomainServices.Client;
using System.Windows;
using System.Windows.Controls;
using DiagramRIA;
using DiagramRIA.Web;
using Telerik.Windows.Controls;
using Telerik.Windows.Diagrams.Core;
using Xunit;

// The app, its dispatcher and the error console are one per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AppTests
{
    /// <summary>
    /// Two rows share Id 1. EntitySet.Load keeps the first entity for each identity, so
    /// LoadShowsOneShapePerBrandIdentity expects Volvo to stay and Saab to be dropped, which holds
    /// if a Brand's identity is its Id.
    /// </summary>
    const string Rows = "[{\"Id\":1,\"Brand1\":\"Volvo\",\"Country\":\"Sweden\"},{\"Id\":2,\"Brand1\":\"Fiat\",\"Country\":\"Italy\"},{\"Id\":1,\"Brand1\":\"Saab\",\"Country\":\"Norway\"}]";

    // Serves the data file on a free loopback port and runs App from there, as the host does.
    static MainPage Start(string dataFile)
    {
        // Port 0 makes the system choose a free port; the probe is stopped so the HttpListener can
        // bind that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        // Disposing the service after Run is enough, because Run returns only once the dispatcher
        // queue is empty, and the queued load completion blocks until the HTTP answer has arrived.
        using (new CarsDomainService(address, dataFile))
        {
            return (MainPage)Application.Run(new Uri(address), () => new App()).RootVisual;
        }
    }

    static string DataFile(string rows)
    {
        // GetTempFileName creates an empty file, which the rows then replace; each call makes a
        // new file, so the tests share no data.
        string path = Path.GetTempFileName();
        File.WriteAllText(path, rows);
        return path;
    }

    [Fact]
    public void StartShowsMainPageWithDiagramOnMySource()
    {
        MainPage page = Start(DataFile("[]"));

        // LoadComponent builds the page from MainPage.xaml: the Grid becomes the page's Content
        // and the diagram its only child, and both names resolve through FindName.
        var layoutRoot = Assert.IsType<Grid>(page.FindName("LayoutRoot"));
        Assert.Same(layoutRoot, page.Content);
        var diagram = Assert.IsType<RadDiagram>(Assert.Single(layoutRoot.Children));
        Assert.Same(diagram, page.FindName("diagram"));
        Assert.IsType<MySource>(diagram.GraphSource);
    }

    [Fact]
    public void LoadShowsOneShapePerBrandIdentity()
    {
        MainPage page = Start(DataFile(Rows));

        var diagram = (RadDiagram)page.FindName("diagram");
        // MainPage keeps the loaded set in a private field named items; reflection reads it so the
        // shapes can be compared with it in order.
        var brands = (EntitySet<Brand>)typeof(MainPage).GetField("items", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
        Assert.Equal(brands, diagram.Shapes);
        Assert.Equal(new[] { "1 Volvo Sweden", "2 Fiat Italy" }, brands.Select(b => b.Id + " " + b.Brand1 + " " + b.Country));
    }

    [Fact]
    public void FailedLoadIsReportedToThePageAndAddsNoShapes()
    {
        // No file exists at this path, so the service answers 500 with the read error, whose
        // message carries the path; the double quotes in the name are expected back as single
        // quotes in the script.
        string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + " \"brands\".json");
        var console = new StringWriter();
        TextWriter standardError = Console.Error;
        // HtmlWindow.Eval writes the page script to standard error, so capturing that stream lets
        // the test read the script; the finally restores it for later tests.
        Console.SetError(console);
        MainPage page;
        try
        {
            // Start returns here only if the app marks the failed load handled in
            // UnhandledException; otherwise Handle rethrows and the exception escapes Run.
            page = Start(missing);
        }
        finally
        {
            Console.SetError(standardError);
        }

        Assert.Empty(((RadDiagram)page.FindName("diagram")).Shapes);
        string script = console.ToString();
        // The text after the prefix comes from LoadOperation.Complete, which puts the fetch
        // error's message after the query name.
        Assert.StartsWith("throw new Error(\"Unhandled Error in Silverlight Application Load operation failed for query 'GetBrands'.", script);
        Assert.Contains(" 'brands'.json", script);
        Assert.EndsWith("\");" + Environment.NewLine, script);
    }

    [Fact]
    public void DiagramGesturesEditMySource()
    {
        var diagram = (RadDiagram)Start(DataFile(Rows)).FindName("diagram");
        var source = (MySource)diagram.GraphSource;
        // Shapes keep the set's load order, so index 0 is Volvo.
        var volvo = (Brand)diagram.Shapes[0];

        // AddShape creates the node through MySource.CreateNode; the new Brand has default values,
        // Id 0 and no name.
        var added = Assert.IsType<Brand>(diagram.AddShape());
        Assert.Equal(0, added.Id);
        Assert.Null(added.Brand1);
        Assert.Equal(new object[] { volvo, diagram.Shapes[1], added }, source.Items.Cast<object>());
        // Follow copies the items only once, so this equality shows that the diagram picked up the
        // addition through the source's change notification.
        Assert.Equal(source.Items.Cast<object>(), diagram.Shapes);

        var link = Assert.IsType<Link>(diagram.AddConnection(volvo, added));
        Assert.Same(volvo, link.Source);
        Assert.Same(added, link.Target);
        Assert.Equal(new ILink[] { link }, source.Links);
        Assert.Equal(source.Links, diagram.Connections);

        Assert.True(diagram.RemoveConnection(link));
        // A second removal of the same link finds nothing and returns false.
        Assert.False(diagram.RemoveConnection(link));
        Assert.Empty(source.Links);
        Assert.Empty(diagram.Connections);
        Assert.True(diagram.RemoveShape(added));
        Assert.DoesNotContain(added, source.Items.Cast<object>());
        Assert.DoesNotContain(added, diagram.Shapes);

        // An end that is not a Brand still yields a link, which is added to the connections with a
        // null Target.
        ILink loose = diagram.AddConnection(volvo, new object());
        Assert.Same(volvo, loose.Source);
        Assert.Null(loose.Target);
        Assert.Contains(loose, diagram.Connections);
    }

    class OtherLink : ILink
    {
        public object Source { get; set; }

        public object Target { get; set; }
    }

    [Fact]
    public void MySourceTakesOnlyBrandsAndLinks()
    {
        // MySource is called directly, without a diagram, to check what it does with ends and
        // nodes of other types.
        var source = new MySource();
        var other = new OtherLink();

        // A link of another ILink type is not stored, so removing it returns false.
        source.AddLink(other);
        Assert.Empty(source.Links);
        Assert.False(source.RemoveLink(other));

        // A plain object node is stored as a single null item, and removing another plain object
        // is expected to return true.
        source.AddNode(new object());
        Assert.Null(Assert.Single(source.Items.Cast<object>()));
        Assert.True(source.RemoveNode(new object()));
    }

    [Fact]
    public void WebContextCurrentIsTheCreatedContext()
    {
        // WebContextBase's constructor sets Current to the newest instance.
        var context = new WebContext();

        Assert.Same(context, WebContext.Current);
    }
}
