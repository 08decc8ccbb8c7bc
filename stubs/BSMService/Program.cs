// Stand-in for the directory service of district chimney sweeps that BSMSuche asks. It answers
// from Verzeichnis.xml beside it, on the port of the program's default BSMServiceUrl setting.
//   GET /strassen?plz=&ort=&strasse=  the streets of the postal code and town; the street, where
//                                     given, matches by its start, town and street ignore case
//   GET /bsm?strasseId=               the sweep of that street, 404 for an unknown StrasseID
using System.Text;
using System.Xml.Linq;

XDocument verzeichnis = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Verzeichnis.xml"));
WebApplication app = WebApplication.CreateBuilder(args).Build();

app.MapGet("/strassen", (string plz, string ort, string? strasse) =>
    Xml(new XElement("Strassen", verzeichnis.Descendants("Strasse")
        .Where(s => (string?)s.Attribute("PLZ") == plz
            && string.Equals((string?)s.Attribute("Gemeinde"), ort, StringComparison.OrdinalIgnoreCase)
            && ((string?)s.Attribute("Strasse") ?? "").StartsWith(strasse ?? "", StringComparison.OrdinalIgnoreCase))
        .Select(s => AlsElemente("Strasse", s)))));

app.MapGet("/bsm", (string strasseId) =>
{
    XElement? strasse = verzeichnis.Descendants("Strasse").FirstOrDefault(s => (string?)s.Attribute("StrasseID") == strasseId);
    return strasse == null ? Results.NotFound() : Xml(AlsElemente("BSM", strasse.Parent!));
});

app.Run("http://localhost:5123");

// Each attribute of the data file becomes an element of the answer.
static XElement AlsElemente(string name, XElement quelle) =>
    new XElement(name, quelle.Attributes().Select(a => new XElement(a.Name, a.Value)));

static IResult Xml(XElement antwort) => Results.Text(antwort.ToString(), "application/xml", Encoding.UTF8);
