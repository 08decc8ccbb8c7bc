using BSMSuche.Properties;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Xml.Linq;

namespace BSMSuche
{
    /// <summary>
    /// Asks the directory service, at the BSMServiceUrl setting, for the streets of one address
    /// and for the details of the sweep responsible for a street.
    /// </summary>
    class BSMSearch
    {
        private string _PLZ;
        private string _Ort;
        private string _Strasse;

        public BSMSearch(string plz, string ort, string strasse)
        {
            _PLZ = plz;
            _Ort = ort;
            _Strasse = strasse;
        }

        /// <summary>
        /// With a null StrasseID, adds one entry per matching street to the collection. Otherwise
        /// fills the sweep's details into every entry with that StrasseID. A failed request throws.
        /// </summary>
        public void GetBSMdata(ref ObservableCollection<BSMDaten> daten, string strasseID)
        {
            if (strasseID == null)
            {
                XElement strassen = Abfragen("strassen?plz=" + Uri.EscapeDataString(_PLZ) + "&ort=" + Uri.EscapeDataString(_Ort)
                    + "&strasse=" + Uri.EscapeDataString(_Strasse ?? ""));
                foreach (XElement strasse in strassen.Elements("Strasse"))
                {
                    daten.Add(new BSMDaten
                    {
                        StrasseID = (string)strasse.Element("StrasseID"),
                        PLZ = (string)strasse.Element("PLZ"),
                        Gemeinde = (string)strasse.Element("Gemeinde"),
                        Ortsteil = (string)strasse.Element("Ortsteil"),
                        Strasse = (string)strasse.Element("Strasse"),
                        Hausnummern = (string)strasse.Element("Hausnummern")
                    });
                }
            }
            else
            {
                XElement bsm = Abfragen("bsm?strasseId=" + Uri.EscapeDataString(strasseID));
                foreach (BSMDaten eintrag in daten)
                {
                    if (eintrag.StrasseID != strasseID) continue;
                    eintrag.Anrede = (string)bsm.Element("Anrede");
                    eintrag.Vorname = (string)bsm.Element("Vorname");
                    eintrag.Nachname = (string)bsm.Element("Nachname");
                    eintrag.Zusatz = (string)bsm.Element("Zusatz");
                    eintrag.BSMStrasse = (string)bsm.Element("BSMStrasse");
                    eintrag.BSMPlz = (string)bsm.Element("BSMPlz");
                    eintrag.Ort = (string)bsm.Element("Ort");
                    eintrag.Telefon = (string)bsm.Element("Telefon");
                    eintrag.Fax = (string)bsm.Element("Fax");
                    eintrag.Handynummer = (string)bsm.Element("Handynummer");
                    eintrag.Email = (string)bsm.Element("Email");
                    eintrag.Website = (string)bsm.Element("Website");
                    eintrag.Kehrbezirk = (string)bsm.Element("Kehrbezirk");
                    eintrag.Innung = (string)bsm.Element("Innung");
                }
            }
        }

        /// <summary>
        /// One GET to the service; returns the root element of its XML answer.
        /// </summary>
        private static XElement Abfragen(string pfad)
        {
            using (WebClient client = new WebClient())
            using (Stream antwort = client.OpenRead(new Uri(new Uri(Settings.Default.BSMServiceUrl), pfad)))
            {
                return XDocument.Load(antwort).Root;
            }
        }
    }
}
