using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;


using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;
using System.Diagnostics;

using CalsaVex.UserControl;
using CalsaVex.SubmitterUtils;
using System.ComponentModel;
using System.IO;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalsaVex.ToolForms;

namespace CalsaVex.Tools
{
    /// <summary>
    /// Summary description form.
    /// </summary>
    [Guid("47ab2da5-b12c-47b3-8995-b2f546a4cbf3")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("CalsaVex.Tools.SubmitterTool")]
    public sealed class SubmitterTool : ICommand
    {
        #region

     
        private IApplication m_application;
        private IntPtr m_hBitmap;
        private Bitmap m_bitmap;

        [DllImport("gdi32.dll")]
        static extern bool DeleteObject(IntPtr hObject);
        /// <summary>
        /// A single form instance is reused across clicks until it is disposed.
        /// </summary>
        TOCForm formTOC = new TOCForm();
        #endregion

        #region COM Registration Function(s)

        [ComRegisterFunction(),ComVisible(false)]
        static void RegisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryRegistration(registerType);
        }

        [ComUnregisterFunction(),ComVisible(false)]
        static void UnregisterFunction(Type registerType)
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
            MxCommands.Register(regKey);
        }
        /// <summary>
        /// Required method for ArcGIS Component Category unregistration -
        /// Do not modify the contents of this method with the code editor.
        /// </summary>
        private static void ArcGISCategoryUnregistration(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Unregister(regKey);
        }

        #endregion
        #endregion

        #region Overriden Class Methods

        /// <summary>
        /// Occurs when this command is created
        /// </summary>
        /// <param name="hook">Instance of the application</param>
        public void OnCreate(object Hook)
        {
            if (Hook == null)
                return;

            m_application = Hook as IApplication;
                   
        }

        /// <summary>
        /// Occurs when this command is clicked
        /// </summary>
        public void OnClick()
        {          

            // LayerItems is static. It is cleared first so each click lists only the current map's
            // content, rather than adding to what earlier clicks collected.
            SubmitterUtil.LayerItems.Clear();

            NativeWindow mainWindow = new NativeWindow();
            // Wraps ArcMap's main window so it can own the modal dialog below. The handle is
            // released again once the dialog has closed.
            mainWindow.AssignHandle(new IntPtr(m_application.hWnd));
            
            IMxDocument mxDoc = m_application.Document as IMxDocument;

            SubmitterUtil submitterUtil = new SubmitterUtil();
            submitterUtil.GetArcMapApplication(m_application);           
           
            // Layers and stand-alone tables are gathered before the form opens, so the form sees
            // this click's content.
            submitterUtil.GetLayerByFeatureClass(mxDoc);
            submitterUtil.GetTableFromTOC(mxDoc);

            // If the form is hidden and alive, it is shown again. If it was disposed, it is
            // replaced. If it is already visible, nothing happens, because calling ShowDialog on a
            // visible form throws.
            if (!formTOC.IsDisposed && !formTOC.Visible)
            {
                formTOC.ShowDialog(mainWindow);
            } 
            else if(formTOC.IsDisposed)
            {
                // A disposed form cannot be shown again, so a new one is created.
                formTOC = new TOCForm();
                formTOC.ShowDialog(mainWindow);
            }
            mainWindow.ReleaseHandle();
        }
        #endregion

        public SubmitterTool()
        {
            try
            {
                //Load the Bitmap
                m_bitmap = Properties.Resources.SubmitterTool;
                //Get a handle
                m_hBitmap = m_bitmap.GetHbitmap();
            }
            catch (System.Exception ex)
            {
                Trace.WriteLine(ex.Message, "Invalid Bitmap");
            }

        }

        ~SubmitterTool()
        {
            // Zero means GetHbitmap never succeeded, so there is no handle to free.
            if (m_hBitmap.ToInt32() != 0) DeleteObject(m_hBitmap);
        }

        #region Overriden Class Properties
        /// <summary>
        /// Is Command Enablled
        /// </summary>
        public bool Enabled
        {
            get
            {
                IMxDocument mxDoc = m_application.Document as IMxDocument;
                // The focus map also implements ITableCollection, which gives the count of
                // stand-alone tables.
                ITableCollection tables = mxDoc.FocusMap as ITableCollection;
                // Needs at least one layer or stand-alone table, plus the settings file. For
                // example, 0 layers and 2 tables with the settings file gives enabled; 3 layers
                // without the file gives disabled. ArcMap rereads this property on UI updates, so
                // keep it cheap.
                if ((mxDoc.FocusMap.LayerCount > 0 || tables.TableCount > 0) && File.Exists(SubmitterUtil.settingFilePath))            
                    return true;                                 
                else
                    return false;
                
            }
        }

        /// <summary>
        /// Is the Command Checked
        /// </summary>
        public bool Checked
        {
            get { return true; }
        }

        /// <summary>
        /// Command Name
        /// </summary>
        public string Name
        {
            // Must match "DataSubmitter" in ToolExtension, or the button loses its icon-and-text
            // style.
            get { return "DataSubmitter"; }
        }

        /// <summary>
        /// Command Caption
        /// </summary>
        public string Caption
        {
            get { return "Submit Data"; }
        }

        /// <summary>
        /// Command Tooltip
        /// </summary>
        public string Tooltip
        {
            get { return "Submit Data"; }
        }

        /// <summary>
        /// Command Message
        /// </summary>
        public string Message
        {
            get { return "Opens Interface to submit packaged data to GDH"; }
        }

        /// <summary>
        /// Command Help File
        /// </summary>
        public string HelpFile
        {
            get { return null; }
        }

        /// <summary>
        /// Command Help Context ID
        /// </summary>
        public int HelpContextID
        {
            get { return 0; }
        }

        /// <summary>
        /// Command Bitmap
        /// </summary>
        public int Bitmap
        {
            // Zero when the bitmap resource failed to load, in which case no icon is shown.
            get { return m_hBitmap.ToInt32(); }
          
        }

        /// <summary>
        /// Command Category
        /// </summary>
        public string Category
        {
            get { return "Data Submission"; }
        }

        #endregion
    }
}
