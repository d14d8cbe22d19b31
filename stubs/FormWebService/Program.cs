// Stand-in for the outside form web service, which cannot be had here. It serves processForm of
// IFormWebService as SOAP 1.1 over HTTP with Basic credentials, on the client endpoint's address
// in src/App.config, and answers with what it was sent. Start: dotnet run -- <username> <password>
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Linq;

// Serves requests one by one: a missing or wrong Basic header gets 401, a processForm call whose
// two arguments parse gets their root names and the form's element count, and unparsable XML or
// another operation gets a SOAP client fault with status 500.
XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
XNamespace tempuri = "http://tempuri.org/";
string expectedAuthorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(args[0] + ":" + args[1]));

const string address = "http://localhost:8733/FormWebService/";

using HttpListener listener = new HttpListener();
listener.Prefixes.Add(address);
listener.Start();
Console.WriteLine("Form web service stand-in listening on " + address);

while (true)
{
    HttpListenerContext context = listener.GetContext();
    HttpListenerResponse response = context.Response;
    if (context.Request.Headers["Authorization"] != expectedAuthorization)
    {
        response.StatusCode = 401;
        response.AddHeader("WWW-Authenticate", "Basic realm=\"FormWebService\"");
        response.Close();
        continue;
    }
    XElement answer;
    try
    {
        XElement? call = XDocument.Load(context.Request.InputStream).Root?.Element(soap + "Body")?.Element(tempuri + "processForm");
        if (call == null)
        {
            throw new InvalidOperationException("Only processForm is served.");
        }
        XDocument command = ParseArgument(call, "inCommandXml");
        XDocument form = ParseArgument(call, "inXmlFormData");
        XElement result = new XElement("processFormResult",
            new XAttribute("command", command.Root!.Name.LocalName),
            new XAttribute("form", form.Root!.Name.LocalName),
            new XAttribute("elements", form.Descendants().Count()));
        answer = new XElement(tempuri + "processFormResponse",
            new XElement(tempuri + "processFormResult", result.ToString(SaveOptions.DisableFormatting)));
    }
    catch (Exception e) when (e is XmlException || e is InvalidOperationException)
    {
        response.StatusCode = 500;
        answer = new XElement(soap + "Fault",
            new XElement("faultcode", "s:Client"),
            new XElement("faultstring", e.Message));
    }
    byte[] body = Encoding.UTF8.GetBytes(new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", soap),
        new XElement(soap + "Body", answer)).ToString(SaveOptions.DisableFormatting));
    response.ContentType = "text/xml; charset=utf-8";
    response.OutputStream.Write(body, 0, body.Length);
    response.Close();
}

XDocument ParseArgument(XElement call, string name)
{
    try
    {
        return XDocument.Parse((string?)call.Element(tempuri + name) ?? "");
    }
    catch (XmlException e)
    {
        throw new XmlException(name + " is not well-formed XML: " + e.Message);
    }
}
