/*
 * Holds one chimney-sweep record, a view model that turns command-line arguments into a search and
 * writes out the chosen record, and a small ICommand wrapper. The view model reads its arguments
 * in the constructor. If a postcode and a place were given, it searches at once; with exactly one
 * hit and a save path, it selects that hit, writes it and closes the window without user input.
 * Otherwise the window's commands drive the search, selection, website link and accept steps. The
 * first time a row is selected, a second lookup runs with that row's StrasseID.
 */
using BSMSuche.Properties;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Serialization;

namespace BSMSuche
{
    #region Model
    /// <summary>
    /// Serialized with root element "bsms"; the XmlElement names differ from the property names, so
    /// Nachname is written as BSMName and Kehrbezirk as KBZNr.
    /// </summary>
    [Serializable]
    [XmlRoot("bsms")]
    public class BSMDaten : INotifyPropertyChanged
    {
        private string _StrasseID, _Gemeinde, _Ortsteil, _Hausnummern;
        /// <summary>
        /// Starts false so the first selection of a record triggers its detail lookup in
        /// SelectedDaten; it is then set to true so the lookup runs once per record.
        /// </summary>
        private bool _BSMLoaded = false;
        private string _BSMStrasse;
        private string _BSMPlz;
        private string _Nachname;
        private string _Vorname;
        private string _Anrede;
        private string _Zusatz;
        private string _Strasse;
        private string _PLZ;
        private string _Ort;
        private string _Handynummer;
        private string _Fax;
        private string _Telefon;
        private string _Website;
        private string _Email;
        private string _Kehrbezirk;
        private string _Innung;
        private ImageSource _Bild;

        [XmlElement("BSMVorname")]
        public string Vorname
        {
            get { return _Vorname; }
            set
            {
                _Vorname = value;
                OnPropertyChanged("Vorname");
            }
        }
        [XmlElement("BSMName")]
        public string Nachname
        {
            get { return _Nachname; }
            set
            {
                _Nachname = value;
                OnPropertyChanged("Nachname");
            }
        }
        [XmlElement("BSMAnrede")]
        public string Anrede
        {
            get { return _Anrede; }
            set
            {
                _Anrede = value;
                OnPropertyChanged("Anrede");
            }
        }
        [XmlElement("BSMZusatz")]
        public string Zusatz
        {
            get { return _Zusatz; }
            set
            {
                _Zusatz = value;
                OnPropertyChanged("Zusatz");
            }
        }
        [XmlElement("BSMStrasse")]
        public string BSMStrasse
        {
            get
            {
                return _BSMStrasse;
            }
            set
            {
                _BSMStrasse = value;
                OnPropertyChanged("BSMStrasse");
            }
        }
        [XmlElement("BSMPlz")]
        public string BSMPlz
        {
            get
            {
                return _BSMPlz;
            }
            set
            {
                _BSMPlz = value;
                OnPropertyChanged("BSMPlz");
            }
        }

        [XmlElement("BSMOrt")]
        public string Ort
        {
            get { return _Ort; }
            set
            {
                _Ort = value;
                OnPropertyChanged("Ort");
            }
        }
        [XmlElement("BSMTelefon")]
        public string Telefon
        {
            get { return _Telefon; }
            set
            {
                _Telefon = value;
                OnPropertyChanged("Telefon");
            }
        }
        [XmlElement("BSMFax")]
        public string Fax
        {
            get { return _Fax; }
            set
            {
                _Fax = value;
                OnPropertyChanged("Fax");
            }
        }
        [XmlElement("BSMMobil")]
        public string Handynummer
        {
            get { return _Handynummer; }
            set
            {
                _Handynummer = value;
                OnPropertyChanged("Handynummer");
            }
        }
        /// <summary>
        /// Unlike most setters here, this one raises no PropertyChanged, so a bound view only shows
        /// the value present when it first reads it.
        /// </summary>
        [XmlElement("KBZNr")]
        public string Kehrbezirk
        {
            get { return _Kehrbezirk; }
            set
            {
                _Kehrbezirk = value;
            }
        }
        [XmlElement("BSMEmail")]
        public string Email
        {
            get { return _Email; }
            set
            {
                _Email = value;
                OnPropertyChanged("Email");
            }
        }
        [XmlElement("BSMWebsite")]
        public string Website
        {
            get { return _Website; }
            set
            {
                _Website = value;
                OnPropertyChanged("Website");
            }
        }
        [XmlElement("Innung")]
        public string Innung
        {
            get { return _Innung; }
            set
            {
                _Innung = value;
                OnPropertyChanged("Innung");
            }
        }

        // Felder, die nicht in die XML-Datei übernommen werden
        [XmlIgnore]
        public string Strasse
        {
            get { return _Strasse; }
            set
            {
                _Strasse = value;
            }
        }
        [XmlIgnore]
        public string PLZ
        {
            get { return _PLZ; }
            set
            {
                _PLZ = value;
            }
        }
        [XmlIgnore]
        public string StrasseID
        {
            // Key handed to GetBSMdata when this record is first selected; it is not written to
            // the XML output.
            get { return _StrasseID; }
            set
            {
                _StrasseID = value;
            }
        }
        [XmlIgnore]
        public ImageSource Bild
        {
            get
            {
                // Lazily creates a placeholder picture from an embedded resource of the BSMSuche
                // assembly and caches it. Assigning null brings the placeholder back on the next
                // read, and this path raises no PropertyChanged.
                if (_Bild == null)
                {
                    _Bild = new BitmapImage(new Uri(@"/BSMSuche;component/Schornsteinfeger_Silhouette.png", UriKind.Relative));
                }
                return _Bild;
            }
            set
            {
                _Bild = value;
                OnPropertyChanged("Bild");
            }
        }
        [XmlIgnore]
        public string Gemeinde
        {
            get
            {
                return _Gemeinde;
            }
            set
            {
                _Gemeinde = value;
            }
        }
        [XmlIgnore]
        public string Ortsteil
        {
            get
            {
                return _Ortsteil;
            }
            set
            {
                _Ortsteil = value;
            }
        }
        [XmlIgnore]
        public string Hausnummern
        {
            get
            {
                return _Hausnummern;
            }
            set
            {
                _Hausnummern = value;
            }
        }
        [XmlIgnore]
        public bool BSMLoaded
        {
            get
            {
                return _BSMLoaded;
            }
            set
            {
                _BSMLoaded = value;
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (this.PropertyChanged != null)
            {
                // The null check lets setters run before any view has subscribed, for example
                // during XML deserialization.
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
    #endregion

    #region ViewModel
    /// <summary>
    /// The owner is stored as object and cast to MainWindow in Close and Search, so it must be the
    /// main window for those steps to work.
    /// </summary>
    class BSMViewModel : INotifyPropertyChanged
    {
        private object _Owner;
        /// <summary>
        /// Stays an empty string when no path argument was given; CanAccept then refuses, so
        /// nothing is written.
        /// </summary>
        private string _SavePath;

        private ObservableCollection<BSMDaten> _Daten = new ObservableCollection<BSMDaten>();
        private BSMSearch bsmSearch;
        private string _EingabePLZ;
        private string _EingabeOrt;
        private string _EingabeStrasse;
        private BSMDaten _SelectedDaten = null;

        private DelegateCommand _onCloseCommand;
        private DelegateCommand _onAcceptCommand;
        private DelegateCommand _onWeblinkClickCommand;
        private DelegateCommand _onSearchCommand;

        /// <summary>
        /// Arguments must be loaded before CanSearch, which checks the loaded postcode and place.
        /// For example, "app.exe out.xml 12345 Town" gives four arguments and one result. That
        /// result is selected, its details load through the SelectedDaten setter, and Accept writes
        /// out.xml before the window closes.
        /// </summary>
        public BSMViewModel(object owner)
        {
            _Owner = owner;

            LoadArguments();
            if (this.CanSearch())
            {
                this.Search();
                if (this.Daten.Count == 1)
                {
                    this.SelectedDaten = _Daten[0];
                    if (this.CanAccept())
                    {
                        this.Accept();
                    }
                }
            }
        }

        private void LoadArguments()
        {
            // Array index 0 is the program path, so the count includes it. Each case stores its
            // own argument and falls through to the lower ones: five arguments fill street, place,
            // postcode and path. Only the path is filled with two. With one argument or more than
            // five, the inputs stay null and the path is empty.
            switch (System.Environment.GetCommandLineArgs().Length)
            {
                case 5:
                    _EingabeStrasse = System.Environment.GetCommandLineArgs()[4];
                    goto case 4;
                case 4:
                    _EingabeOrt = System.Environment.GetCommandLineArgs()[3];
                    goto case 3;
                case 3:
                    _EingabePLZ = System.Environment.GetCommandLineArgs()[2];
                    goto case 2;
                case 2:
                    _SavePath = System.Environment.GetCommandLineArgs()[1];
                    break;
                default:
                    _SavePath = "";
                    break;
            }
        }

        #region CloseCommand
        public ICommand OnCloseCommand
        {
            get
            {
                if (this._onCloseCommand == null)
                {
                    // Created lazily on first binding and then reused; CanClose always allows it.
                    this._onCloseCommand = new DelegateCommand(this.Close, this.CanClose);
                }

                return this._onCloseCommand;
            }
        }
        private void Close()
        {
            (_Owner as MainWindow).Close();
        }
        private bool CanClose()
        {
            return true;
        }
        #endregion

        #region AcceptCommand
        public ICommand OnAcceptCommand
        {
            get
            {
                if (this._onAcceptCommand == null)
                {
                    this._onAcceptCommand = new DelegateCommand(this.Accept, this.CanAccept);
                }

                return this._onAcceptCommand;
            }
        }
        private void Accept()
        {
            // The record is written before the window closes, so the output exists by the time the
            // window is gone.
            new XmlWriterToFile(_SavePath).CreateXML(_SelectedDaten);
            Close();
        }
        private bool CanAccept()
        {
            // Needs both a selection and a non-empty path; a window started without a path
            // argument can search but never accept.
            if (_SelectedDaten != null && _SavePath != "")
                return true;
            else
                return false;
        }
        #endregion

        #region WeblinkClickCommand
        public ICommand OnWeblinkClickCommand
        {
            get
            {
                if (this._onWeblinkClickCommand == null)
                {
                    this._onWeblinkClickCommand = new DelegateCommand(this.WeblinkClick, this.CanWeblinkClick);
                }

                return this._onWeblinkClickCommand;
            }
        }
        public void WeblinkClick()
        {
            // Passes the stored website string straight to Process.Start. CanWeblinkClick only
            // checks for null, so an empty string still enables the command.
            System.Diagnostics.Process.Start(_SelectedDaten.Website);
        }
        public bool CanWeblinkClick()
        {
            // The null-conditional makes a missing selection and a missing website both yield
            // false.
            if (_SelectedDaten?.Website != null)
                return true;
            else
                return false;
        }
        #endregion

        #region SearchCommand
        public ICommand OnSearchCommand
        {
            get
            {
                if (this._onSearchCommand == null)
                {
                    this._onSearchCommand = new DelegateCommand(this.Search, this.CanSearch);
                }

                return this._onSearchCommand;
            }
        }
        private void Search()
        {
            // The same collection instance is cleared rather than replaced, so views bound to
            // Daten keep their binding.
            this._Daten.Clear();
            // Each search replaces the BSMSearch that SelectedDaten later uses for detail lookups,
            // so details always come from the latest search.
            bsmSearch = new BSMSearch(EingabePLZ, EingabeOrt, EingabeStrasse);
            // Passing null instead of a StrasseID marks the initial result-list call; the
            // SelectedDaten setter calls the same method with a real StrasseID.
            bsmSearch.GetBSMdata(ref this._Daten, null);
            if (Daten.Count == 0)
            {
                MessageBox.Show("Zu der gesuchten Adresse wurde kein bevollmächtigter Bezirksschornsteinfeger gefunden.", "Schornsteinfeger Suche", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
            {
                // Select first search result
                var dataGrid = (_Owner as MainWindow).dataGrid;
                // Skipped when the window's grid is not available; otherwise the first row is
                // preselected after a non-empty result.
                if (dataGrid != null)
                {
                    dataGrid.SelectedItem = dataGrid.Items[0];
                }
            }
        }
        private bool CanSearch()
        {
            // The street is optional, but postcode and place must both be non-null and non-empty;
            // whitespace still counts as filled in.
            if (this.EingabePLZ != null && this.EingabePLZ != "" && this.EingabeOrt != "" && this.EingabeOrt != null)
                return true;
            else
                return false;
        }
        #endregion

        /// <summary>
        /// These input setters raise no PropertyChanged, so changing them in code does not refresh
        /// the view.
        /// </summary>
        public string EingabePLZ
        {
            get { return _EingabePLZ; }
            set
            {
                _EingabePLZ = value;
            }
        }
        public string EingabeOrt
        {
            get { return _EingabeOrt; }
            set
            {
                _EingabeOrt = value;
            }
        }
        public string EingabeStrasse
        {
            get { return _EingabeStrasse; }
            set
            {
                _EingabeStrasse = value;
            }
        }

        public ObservableCollection<BSMDaten> Daten
        {
            get { return _Daten; }
            set { this._Daten = value; }
        }
        public BSMDaten SelectedDaten
        {
            get { return _SelectedDaten; }
            set
            {
                // A null selection is ignored, so the previous record stays selected when the grid
                // clears its selection, for example during Search's Clear.
                if (value == null) return; // otherwise exception breaks the layout
                _SelectedDaten = value;
                if (!_SelectedDaten.BSMLoaded)
                {
                    // BSMLoaded is set only after this call returns, so if the lookup throws, the
                    // flag stays false and the next selection retries it.
                    bsmSearch.GetBSMdata(ref this._Daten, _SelectedDaten.StrasseID);
                    _SelectedDaten.BSMLoaded = true;
                }
                // Raised after the detail load, so bound views read the completed record.
                OnPropertyChanged("SelectedDaten");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
    #endregion

    /// <summary>
    /// Wraps an Action and an optional Func&lt;bool&gt; as an ICommand; the command parameter is
    /// ignored in both CanExecute and Execute.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Func<bool> _canExecute;
        private readonly Action _execute;

        public DelegateCommand(Action execute) : this(execute, null) { }
        public DelegateCommand(Action execute, Func<bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            // Subscribers go straight to CommandManager.RequerySuggested, so WPF re-queries
            // CanExecute on its own input events and there is no method to raise this event
            // manually.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
        public bool CanExecute(object parameter)
        {
            // With no predicate, the command is always executable.
            return this._canExecute == null || this._canExecute();
        }
        public void Execute(object parameter)
        {
            this._execute();
        }
    }
}
