using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Xunit;

namespace BSMSuche.Tests
{
    /// <summary>
    /// BSMSearch and XmlWriterToFile as BSMViewModel joins them, against the stand-in service.
    /// </summary>
    public class BSMSucheTests : IClassFixture<BSMServiceFixture>
    {
        /// <summary>
        /// Verifies that GetBSMdata leaves the ref argument pointing at the collection it was
        /// given, so holders of that collection see the added entries.
        /// </summary>
        private static ObservableCollection<BSMDaten> Suchen(BSMSearch bsmSearch)
        {
            ObservableCollection<BSMDaten> daten = new ObservableCollection<BSMDaten>();
            ObservableCollection<BSMDaten> gebunden = daten;
            bsmSearch.GetBSMdata(ref daten, null);
            Assert.Same(gebunden, daten);
            return daten;
        }

        [Fact]
        public void SearchListsTheStreetsOfPostalCodeAndTownAndAStreetNarrowsIt()
        {
            // A null street is sent as an empty prefix, which every street matches, so all five
            // streets of this postal code and town are listed.
            Assert.Equal(new[] { "1001", "1002", "1003", "1004", "1005" }, Suchen(new BSMSearch("99974", "Mühlhausen", null)).Select(d => d.StrasseID));

            // The prefix "Am L" narrows the five to Am Lindenbühl.
            BSMDaten eintrag = Assert.Single(Suchen(new BSMSearch("99974", "Mühlhausen", "Am L")));
            Assert.Equal(new[] { "1002", "99974", "Mühlhausen", "Mühlhausen", "Am Lindenbühl", "alle" },
                new[] { eintrag.StrasseID, eintrag.PLZ, eintrag.Gemeinde, eintrag.Ortsteil, eintrag.Strasse, eintrag.Hausnummern });
        }

        [Fact]
        public void AnAddressWithNoMatchLeavesTheListEmpty()
        {
            // The town must match as a whole, so a known postal code with another town gives an
            // empty list, not an error.
            Assert.Empty(Suchen(new BSMSearch("99974", "Erfurt", null)));
        }

        [Fact]
        public void DetailsFillOnlyTheEntryWithThatStrasseIDAndLeaveMissingValuesNull()
        {
            BSMSearch bsmSearch = new BSMSearch("99974", "Mühlhausen", "Bahnhof");
            ObservableCollection<BSMDaten> daten = Suchen(bsmSearch);
            // A call with a StrasseID adds no entries; it fills only entry 1004 and leaves 1003
            // untouched.
            bsmSearch.GetBSMdata(ref daten, "1004");

            BSMDaten andere = daten.Single(d => d.StrasseID == "1003");
            BSMDaten brandt = daten.Single(d => d.StrasseID == "1004");
            Assert.Null(andere.Nachname);
            Assert.Equal(new[] { "Frau", "Anna", "Brandt", "Schornsteinfegermeisterin", "Dorfstraße 3", "99974", "Mühlhausen",
                    "03601 440011", "03601 440012", "0171 7654321", "anna.brandt@example.de", "UH-04", "Schornsteinfeger-Innung Thüringen" },
                new[] { brandt.Anrede, brandt.Vorname, brandt.Nachname, brandt.Zusatz, brandt.BSMStrasse, brandt.BSMPlz, brandt.Ort,
                    brandt.Telefon, brandt.Fax, brandt.Handynummer, brandt.Email, brandt.Kehrbezirk, brandt.Innung });
            // An element missing from the answer casts to a null string, not an empty one.
            Assert.Null(brandt.Website);
        }

        [Fact]
        public void DetailsOfAnUnknownStrasseIDThrow()
        {
            BSMSearch bsmSearch = new BSMSearch("99084", "Erfurt", null);
            ObservableCollection<BSMDaten> daten = Suchen(bsmSearch);
            // The service answers 404 for an unknown StrasseID, and WebClient turns that into a
            // WebException.
            Assert.Throws<WebException>(() => bsmSearch.GetBSMdata(ref daten, "9999"));
        }

        [Fact]
        public void CreateXMLReplacesTheFileWithTheEntryUnderItsElementNames()
        {
            BSMSearch bsmSearch = new BSMSearch("99084", "Erfurt", "Anger");
            ObservableCollection<BSMDaten> daten = Suchen(bsmSearch);
            bsmSearch.GetBSMdata(ref daten, "2001");
            string pfad = Path.GetTempFileName();
            // The filler shows that CreateXML truncates the old file; leftover text would break
            // the XML load below.
            File.WriteAllText(pfad, new string('x', 5000));
            try
            {
                new XmlWriterToFile(pfad).CreateXML(daten[0]);

                XElement bsms = XDocument.Load(pfad).Root;
                Assert.Equal("bsms", bsms.Name.LocalName);
                // The element names and their order differ from BSMDaten's property names, for
                // example BSMName holds Nachname and KBZNr holds Kehrbezirk.
                Assert.Equal(new[] { "BSMVorname", "BSMName", "BSMAnrede", "BSMZusatz", "BSMStrasse", "BSMPlz", "BSMOrt", "BSMTelefon",
                        "BSMFax", "BSMMobil", "KBZNr", "BSMEmail", "BSMWebsite", "Innung" },
                    bsms.Elements().Select(e => e.Name.LocalName));
                Assert.Equal(new[] { "Jens", "Vogt", "Herr", "Bezirksschornsteinfegermeister", "Krämpferstraße 7", "99084", "Erfurt",
                        "0361 5550101", "0361 5550102", "0160 2223334", "EF-11", "info@vogt-schornsteinfeger.example",
                        "https://vogt-schornsteinfeger.example", "Schornsteinfeger-Innung Thüringen" },
                    bsms.Elements().Select(e => e.Value));
            }
            finally
            {
                File.Delete(pfad);
            }
        }

        [Fact]
        public void CreateXMLToAPathThatCannotBeWrittenThrows()
        {
            // A fresh GUID folder does not exist, so creating the file fails with an IOException
            // subtype.
            string pfad = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "bsm.xml");
            Assert.ThrowsAny<IOException>(() => new XmlWriterToFile(pfad).CreateXML(new BSMDaten { Nachname = "Vogt" }));
        }
    }
}
