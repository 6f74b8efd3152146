using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ADF.CATIDs;
using CalsaVex.ToolForms;
using CalsaVex.SubmitterUtils;
namespace CalsaVex.Tools
{
    /// <summary>
    /// Summary description to  the Tool.
    /// </summary>
    [Guid("1905584b-a337-40cc-a3f1-63d6a11daf13")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("CalsaVex.Tools.SettingTool")]
    public sealed class SettingTool : ICommand
    {
       
        private IApplication m_application;
        /// <summary>
        /// GDI handle created by GetHbitmap. The garbage collector does not track it, so it is
        /// freed only through DeleteObject in the finalizer.
        /// </summary>
        private IntPtr m_hBitmap;
        private Bitmap m_bitmap;

        [DllImport("gdi32.dll")]
        static extern bool DeleteObject(IntPtr hObject);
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
            // Registering in the ArcMap commands category lets the toolbar add this command by its
            // ProgId.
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
           
            // ArcMap passes the application as the hook. m_application stays null when the hook is
            // null or is not an IApplication.
            if (Hook == null)
                return;

            m_application = Hook as IApplication;
                      
        }

        /// <summary>
        /// Occurs when this command is clicked
        /// </summary>
        public void OnClick()
        {
            NativeWindow mainWindow = new NativeWindow();
            mainWindow.AssignHandle(new IntPtr(m_application.hWnd));

           // Shown modally, so ArcMap is blocked until the settings window closes.
           AdminSettingForm formSetting = new AdminSettingForm();
           formSetting.ShowDialog();
           formSetting.Dispose();
           mainWindow.ReleaseHandle();
            
        }
        #endregion

        public SettingTool()
        {
            try
            {
                //Load the Bitmap
                m_bitmap = Properties.Resources.SettingTool; 
                //Get a handle
               m_hBitmap = m_bitmap.GetHbitmap();
            }
            catch (System.Exception ex)
            {
                // If the resource cannot be loaded, m_hBitmap stays zero and the command appears
                // without an icon. The error goes only to Trace.
                Trace.WriteLine(ex.Message, "Invalid Bitmap");
            }
        }

        ~SettingTool()
        {
            // Zero means no handle was ever created, so there is nothing to free.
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
                
                // Always enabled, so the settings window can be opened even when the map is empty
                // or no settings exist.
                return true;
                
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
            // Must match "SubmitterSettingTool" in ToolExtension, or the button loses its
            // icon-and-text style.
            get { return "SubmitterSettingTool"; }
        }

        /// <summary>
        /// Command Caption
        /// </summary>
        public string Caption
        {
            get { return "Administrator"; }
        }

        /// <summary>
        /// Command Tooltip
        /// </summary>
        public string Tooltip
        {
            get { return "Administrator"; }
        }

        /// <summary>
        /// Command Message
        /// </summary>
        public string Message
        {
            get { return "Sets the Package Destination URL"; }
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
            get { return 1; }
        }

        /// <summary>
        /// Command Bitmap
        /// </summary>
        public int Bitmap
        {
            // ArcMap reads this as a bitmap handle. It is zero when the resource failed to load.
            get { return m_hBitmap.ToInt32(); }
          
        }

        /// <summary>
        /// Command Category
        /// </summary>
        public string Category
        {
            // Groups the command under this heading in ArcMap's command lists.
            get { return "Data Administrator"; }
        }

        #endregion
    }
}
