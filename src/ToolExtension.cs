using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CalsaVex
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("33ffcc37-6b7c-441d-8e88-ad848a821490")]
    [ProgId("CalsaVex.UtilExtension")]
    public partial class ToolExtension : ESRI.ArcGIS.esriSystem.IExtension
    {
        IApplication m_application;
        #region Component Category Registration

        //
        // The following two functions are required for ArcGIS
        // Component Category Registrar support.  If you move your class to a different
        // namespace, change the argument to the Register/Unregister calls.
        //
        [ComRegisterFunction(), ComVisible(false)]
        private static void RegisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryRegistration(registerType);
        }

        [ComUnregisterFunction(), ComVisible(false)]
        private static void UnregisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryUnregistration(registerType);
        }

        #region ArcGIS Component Category Registrar generated code
        /// <summary>
        /// Required method for ArcGIS Component Category registration -
        /// Do not modify the contents of this method with the code editor.
        /// </summary>
        private static void ArcGISCategoryRegistration(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxExtension.Register(regKey);
        }
        /// <summary>
        /// Required method for ArcGIS Component Category unregistration -
        /// Do not modify the contents of this method with the code editor.
        /// </summary>
        private static void ArcGISCategoryUnregistration(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxExtension.Unregister(regKey);
        }

        #endregion
        #endregion

        public string Name
        {
            get
            {
                return "UtilExtension";
            }
        }

        public void Shutdown()
        {
            // Drops the application reference when ArcMap unloads the extension.
            m_application = null;
        }

        /// <summary>
        /// ArcMap passes the hosting application in initializationData.
        /// </summary>
        public void Startup(ref object initializationData)
        {
            m_application = initializationData as IApplication;
            
            // If the host is not an IApplication, no document events are wired and the buttons
            // keep their default style.
            if (m_application == null)
                return;
            
            {
                // Each time a document is opened or created, the handlers below restyle the
                // toolbar buttons.
                WireDocumentEvents();// IDocumentEvents_Event
            }
        }

        IDocumentEvents_Event m_docEvents = null;

        /// <summary>
        /// Subscribes the restyling handlers to the document's open and new events.
        /// </summary>
        private void WireDocumentEvents()
        {
            m_docEvents = m_application.Document as IDocumentEvents_Event;
            m_docEvents.OpenDocument += OnOpenDocument;
            m_docEvents.NewDocument += OnNewDocument;
        }

        private void OnOpenDocument()
        {
            // These are the ICommand.Name values of SubmitterTool and SettingTool, not their
            // ProgIds. Renaming either Name silently stops its restyling.
            DisplayCommandAsIconAndText(m_application, "DataSubmitter");
            DisplayCommandAsIconAndText(m_application, "SubmitterSettingTool");
        }

        private void OnNewDocument()
        {
            DisplayCommandAsIconAndText(m_application, "DataSubmitter");
            DisplayCommandAsIconAndText(m_application, "SubmitterSettingTool");
        }

        private void DisplayCommandAsIconAndText(IApplication application, string commandName)
        {
            ESRI.ArcGIS.esriSystem.UID commandId = new ESRI.ArcGIS.esriSystem.UIDClass();
            // This is the GUID of CaldeTixSubmitterToolBar, so Find returns that toolbar's command
            // bar.
            commandId.Value = "{15c981ab-0513-4846-acad-9056371b0bb4}";
            // Any failure is swallowed, so a styling problem never interrupts opening a document.
            // The button just keeps its default style.
            try
            {
                ICommandBar cb = (ICommandBar)application.Document.CommandBars.Find(commandId, true, false);

                if (cb != null)
                {
                    // Only the first item with a matching name is restyled.
                    for (int i = 0; i < cb.Count; i++)
                    {
                        if (cb[i].Name == commandName)
                        {
                            cb[i].Style = esriCommandStyles.esriCommandStyleIconAndText;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        
    }
}
