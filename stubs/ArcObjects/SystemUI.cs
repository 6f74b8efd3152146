// Stand-in for ArcMap's ArcObjects libraries (ESRI.ArcGIS.SystemUI, ESRI.ArcGIS.esriSystem).
// ArcMap is a host program that is not rebuilt here: this file holds only what CalsaVex calls.
using System;
using System.Collections.Generic;

namespace ESRI.ArcGIS.SystemUI
{
    /// <summary>
    /// A command that the host shows as a button.
    /// </summary>
    public interface ICommand
    {
        bool Enabled { get; }
        bool Checked { get; }
        string Name { get; }
        string Caption { get; }
        string Tooltip { get; }
        string Message { get; }
        string HelpFile { get; }
        int HelpContextID { get; }
        int Bitmap { get; }
        string Category { get; }
        void OnCreate(object Hook);
        void OnClick();
    }

    public enum esriCommandStyles
    {
        esriCommandStyleTextOnly = 0,
        esriCommandStyleIconOnly = 1,
        esriCommandStyleIconAndText = 2
    }
}

namespace ESRI.ArcGIS.esriSystem
{
    /// <summary>
    /// An extension that the host starts with the application as initializationData.
    /// </summary>
    public interface IExtension
    {
        string Name { get; }
        void Startup(ref object initializationData);
        void Shutdown();
    }

    /// <summary>
    /// A unique identifier; Value holds a GUID string such as "{15c981ab-...}".
    /// </summary>
    public interface UID
    {
        object Value { get; set; }
    }

    public class UIDClass : UID
    {
        public object Value { get; set; }
    }

    public interface ITrackCancel
    {
    }

    public interface IPropertySet
    {
        void GetAllProperties(out object names, out object values);
    }

    /// <summary>
    /// Named properties that keep the order in which they were set.
    /// </summary>
    public class PropertySet : IPropertySet
    {
        private readonly List<KeyValuePair<string, object>> properties = new List<KeyValuePair<string, object>>();

        public void SetProperty(string name, object value)
        {
            properties.Add(new KeyValuePair<string, object>(name, value));
        }

        public void GetAllProperties(out object names, out object values)
        {
            names = properties.ConvertAll(p => p.Key).ToArray();
            values = properties.ConvertAll(p => p.Value).ToArray();
        }
    }
}
