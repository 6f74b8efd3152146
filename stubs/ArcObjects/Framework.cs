// Stand-in for ArcMap's ArcObjects libraries (ESRI.ArcGIS.Framework, ESRI.ArcGIS.ArcMapUI).
// ArcMap is a host program that is not rebuilt here: this file holds only what CalsaVex calls,
// and the application and document that the host (example/) creates.
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;

namespace ESRI.ArcGIS.Framework
{
    public interface IApplication
    {
        /// <summary>
        /// Handle of the application's main window.
        /// </summary>
        int hWnd { get; }

        IDocument Document { get; }
    }

    public interface IDocument
    {
        ICommandBars CommandBars { get; }
    }

    public delegate void IDocumentEvents_OpenDocumentEventHandler();

    public delegate void IDocumentEvents_NewDocumentEventHandler();

    public interface IDocumentEvents_Event
    {
        event IDocumentEvents_OpenDocumentEventHandler OpenDocument;
        event IDocumentEvents_NewDocumentEventHandler NewDocument;
    }

    public interface ICommandItem
    {
        string Name { get; }
        esriCommandStyles Style { get; set; }
    }

    public interface ICommandBar : ICommandItem
    {
        int Count { get; }
        ICommandItem this[int index] { get; }
    }

    public interface ICommandBars
    {
        /// <summary>
        /// Returns the command bar added under the GUID in identifier.Value, or null.
        /// </summary>
        ICommandItem Find(UID identifier, bool noRecurse, bool noCreate);
    }

    /// <summary>
    /// A button on a command bar. The host shows its caption only with the icon-and-text style.
    /// </summary>
    public class CommandItem : ICommandItem
    {
        public CommandItem(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public esriCommandStyles Style { get; set; } = esriCommandStyles.esriCommandStyleIconOnly;
    }

    public class CommandBar : CommandItem, ICommandBar
    {
        private readonly List<ICommandItem> items = new List<ICommandItem>();

        public CommandBar(string name) : base(name)
        {
        }

        public int Count
        {
            get { return items.Count; }
        }

        public ICommandItem this[int index]
        {
            get { return items[index]; }
        }

        public void Add(ICommandItem item)
        {
            items.Add(item);
        }
    }

    /// <summary>
    /// The document's command bars, each kept under the GUID of the toolbar that made it.
    /// </summary>
    public class CommandBars : ICommandBars
    {
        private readonly Dictionary<Guid, ICommandBar> bars = new Dictionary<Guid, ICommandBar>();

        public void Add(Guid toolbarId, ICommandBar bar)
        {
            bars[toolbarId] = bar;
        }

        public ICommandItem Find(UID identifier, bool noRecurse, bool noCreate)
        {
            ICommandBar bar;
            bars.TryGetValue(Guid.Parse(Convert.ToString(identifier.Value)), out bar);
            return bar;
        }
    }
}

namespace ESRI.ArcGIS.ArcMapUI
{
    public interface IMxApplication
    {
    }

    public interface IMxDocument
    {
        IMap FocusMap { get; }
    }

    /// <summary>
    /// The map document. The application keeps one document object across opens: opening a map
    /// document file replaces its focus map and raises OpenDocument, and starting a new document
    /// empties it and raises NewDocument.
    /// </summary>
    public class MxDocument : IDocument, IMxDocument, IDocumentEvents_Event
    {
        private readonly CommandBars commandBars = new CommandBars();

        public event IDocumentEvents_OpenDocumentEventHandler OpenDocument;

        public event IDocumentEvents_NewDocumentEventHandler NewDocument;

        public IMap FocusMap { get; private set; } = new Map();

        public ICommandBars CommandBars
        {
            get { return commandBars; }
        }

        /// <summary>
        /// Loads the map document file (JSON, see Map.Load) and raises OpenDocument.
        /// </summary>
        public void Open(string path)
        {
            FocusMap = Map.Load(path);
            OpenDocument?.Invoke();
        }

        public void New()
        {
            FocusMap = new Map();
            NewDocument?.Invoke();
        }
    }

    /// <summary>
    /// The ArcMap application, with its main window handle and its one document.
    /// </summary>
    public class MxApplication : IApplication, IMxApplication
    {
        private readonly MxDocument document = new MxDocument();

        public MxApplication(int hWnd)
        {
            this.hWnd = hWnd;
        }

        public int hWnd { get; private set; }

        public IDocument Document
        {
            get { return document; }
        }
    }
}
