// Stand-in for ArcMap's ArcObjects libraries (ESRI.ArcGIS.ADF, .ADF.BaseClasses, .ADF.CATIDs).
// ArcMap is a host program that is not rebuilt here: this file holds only what CalsaVex calls.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ESRI.ArcGIS.ADF
{
    /// <summary>
    /// A component category: it keeps the CLSIDs registered in it, so the host loads what was
    /// registered. Each closed type (MxCommands, MxCommandBars, MxExtension) has its own list.
    /// </summary>
    public abstract class ComponentCategory<T> where T : ComponentCategory<T>
    {
        private static readonly List<Guid> classes = new List<Guid>();

        /// <summary>
        /// The CLSIDs registered in this category, in registration order.
        /// </summary>
        public static IList<Guid> Classes
        {
            get { return classes.AsReadOnly(); }
        }

        /// <summary>
        /// Registers the class of a key such as HKEY_CLASSES_ROOT\CLSID\{guid}.
        /// </summary>
        public static void Register(string regKey)
        {
            Guid clsid = ParseKey(regKey);
            if (!classes.Contains(clsid))
            {
                classes.Add(clsid);
            }
        }

        public static void Unregister(string regKey)
        {
            classes.Remove(ParseKey(regKey));
        }

        private static Guid ParseKey(string regKey)
        {
            return Guid.Parse(Regex.Match(regKey, @"\{([^{}]+)\}\s*$").Groups[1].Value);
        }
    }
}

namespace ESRI.ArcGIS.ADF.CATIDs
{
    /// <summary>
    /// ArcMap's commands category.
    /// </summary>
    public sealed class MxCommands : ESRI.ArcGIS.ADF.ComponentCategory<MxCommands>
    {
    }

    /// <summary>
    /// ArcMap's command bars (toolbars) category.
    /// </summary>
    public sealed class MxCommandBars : ESRI.ArcGIS.ADF.ComponentCategory<MxCommandBars>
    {
    }

    /// <summary>
    /// ArcMap's extensions category.
    /// </summary>
    public sealed class MxExtension : ESRI.ArcGIS.ADF.ComponentCategory<MxExtension>
    {
    }
}

namespace ESRI.ArcGIS.ADF.BaseClasses
{
    /// <summary>
    /// One toolbar item: the ProgId of its command, and whether a group (separator) starts there.
    /// </summary>
    public sealed class ToolbarItem
    {
        public string ProgId { get; internal set; }

        public bool BeginsGroup { get; internal set; }
    }

    /// <summary>
    /// Base of a toolbar definition. It keeps its items for the host, which creates each command
    /// by ProgId.
    /// </summary>
    public abstract class BaseToolbar
    {
        private readonly List<ToolbarItem> items = new List<ToolbarItem>();
        private bool beginGroup = false;

        public abstract string Caption { get; }

        public abstract string Name { get; }

        public IList<ToolbarItem> Items
        {
            get { return items.AsReadOnly(); }
        }

        protected void AddItem(string progId)
        {
            items.Add(new ToolbarItem { ProgId = progId, BeginsGroup = beginGroup });
            beginGroup = false;
        }

        /// <summary>
        /// The next item added starts a new group.
        /// </summary>
        protected void BeginGroup()
        {
            beginGroup = true;
        }
    }
}
