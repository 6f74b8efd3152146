/*
 * Defines an ArcMap toolbar as a COM class. When the assembly is registered or unregistered, the
 * helpers below build the class's CLSID key from its GUID and add it to or remove it from the
 * ArcMap command-bars category. The constructor fills the bar with two commands, looked up by
 * ProgID.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.CATIDs;
using Microsoft.Win32;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF;
namespace CalsaVex
{
    /// <summary>
    /// The extension's command-bar lookup searches for this exact GUID to find the toolbar, so
    /// changing it breaks that lookup.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("15c981ab-0513-4846-acad-9056371b0bb4")]
    [ProgId("CalsaVex.CaldeTixSubmitter")]
    public sealed class CaldeTixSubmitterToolBar:BaseToolbar
    {
        #region Registration
        [ComRegisterFunction, ComVisible(false)]
        private static void RegisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryRegistration(registerType);    
        }

        [ComUnregisterFunction, ComVisible(false)]
        private static void UnregisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryUnregistration(registerType);
        }

        private static void ArcGISCategoryRegistration(Type registerType)
        {
            // The doubled braces produce literal braces around the GUID, giving a key such as
            // HKEY_CLASSES_ROOT\CLSID\{15c981ab-0513-4846-acad-9056371b0bb4}.
            string regKey = string.Format
                ("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommandBars.Register(regKey);
        }
        private static void ArcGISCategoryUnregistration(Type registerType)
        {
            string regKey = string.Format
                ("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommandBars.Unregister(regKey);
        }
        #endregion

        public CaldeTixSubmitterToolBar()
        {
           // Each string must match a tool class's ProgId attribute, or that item cannot be
           // created.
           AddItem("CalsaVex.Tools.SubmitterTool");
            // Starts a new group, so a separator appears before the settings command.
            BeginGroup();
           AddItem("CalsaVex.Tools.SettingTool");
        }

        public override string Caption
        {
            get { return "CaldeTix Submitter"; }
        }

        public override string Name
        {
            get { return "CaldeTixSubmitter"; }
        }
    }
}
