// Stand-in for the cross-promotion service, a server that can't be had here. It listens on
// 127.0.0.1 at the port given on its command line: ?action=getbanner answers item_image, the address
// of a blank placeholder PNG that it serves itself, and item_link; each ?action=postback is answered
// 200 and printed with its app_id.
using System;
using System.Net;
using System.Text;
using System.Threading;

public static class PromoService
{
    // A blank 64x32 placeholder banner.
    static readonly byte[] banner = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAEAAAAAgCAIAAAAt/+nTAAAAM0lEQVR42u3PMQ0AAAwDoPo33WrYuQQckD4XAQEBAQEBAQEBAQEBAQEBAQEBAQEBAYGrAX6h6VrZbbgHAAAAAElFTkSuQmCC");

    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]));
        Console.WriteLine("Promo service listening on http://127.0.0.1:" + args[0] + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    public static void Start(int port)
    {
        string root = "http://127.0.0.1:" + port + "/";
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(root);
        listener.Start();
        new Thread(() => { while (true) { Answer(listener.GetContext(), root); } }) { IsBackground = true }.Start();
    }

    static void Answer(HttpListenerContext context, string root)
    {
        string action = context.Request.QueryString["action"];
        byte[] body = new byte[0];
        if (context.Request.Url.AbsolutePath == "/banner.png")
        {
            body = banner;
        }
        else if (action == "getbanner")
        {
            body = Encoding.UTF8.GetBytes("{\"item_image\": \"" + root + "banner.png\", \"item_link\": \"" + root + "promoted-game\"}");
        }
        else if (action == "postback")
        {
            Console.WriteLine("Promo service: postback from app_id " + context.Request.QueryString["app_id"]);
        }
        else
        {
            context.Response.StatusCode = 404;
        }
        context.Response.OutputStream.Write(body);
        context.Response.Close();
    }
}
