// Stand-in for the licence server's activation web service: answers the SOAP operations that
// ActivationWebServiceProxy sends (Activate_v6, Upgrade_v2, Revalidate_v2, Activate_v3) at
// /agora/activate.asmx on 127.0.0.1 at the port given, always with a refusal. No licence is ever
// issued here.
// Usage: ActivationServerStandIn <port>
using System.Net;
using System.Security;
using System.Text;

const string REFUSAL = "El servidor de licencias no ha podido procesar la solicitud: no se emiten licencias desde este entorno.";

var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{args[0]}/agora/");
listener.Start();
Console.WriteLine($"Activation server stand-in on http://127.0.0.1:{args[0]}/agora/activate.asmx");
while (true)
{
    var context = await listener.GetContextAsync();
    var action = (context.Request.Headers["SOAPAction"] ?? "").Trim('"');
    var operation = action.Substring(action.LastIndexOf('/') + 1);
    var refused = operation switch
    {
        "Activate_v6" or "Activate_v3" => "<IsActivated>false</IsActivated>",
        "Upgrade_v2" => "<IsUpgraded>false</IsUpgraded>",
        "Revalidate_v2" => "<IsRevalidated>false</IsRevalidated>",
        _ => null
    };
    if (!context.Request.Url.AbsolutePath.EndsWith("/agora/activate.asmx", StringComparison.OrdinalIgnoreCase) || refused == null)
    {
        context.Response.StatusCode = 404;
        context.Response.Close();
        continue;
    }

    var body = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
        "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
        $"<{operation}Response xmlns=\"http://www.vendor.example/\"><{operation}Result>" +
        $"{refused}<ErrorMessage>{SecurityElement.Escape(REFUSAL)}</ErrorMessage>" +
        $"</{operation}Result></{operation}Response></soap:Body></soap:Envelope>";
    var bytes = Encoding.UTF8.GetBytes(body);
    context.Response.ContentType = "text/xml; charset=utf-8";
    context.Response.ContentLength64 = bytes.Length;
    context.Response.OutputStream.Write(bytes);
    context.Response.Close();
}
