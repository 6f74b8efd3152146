/*
 * A Label that the designer sets up as disabled, with a no-entry cursor and a bold narrow font.
 */
using System.Windows.Forms;

namespace CalsaVex.UserControl
{
    public partial class LabelUserControl : Label
    {
        public LabelUserControl()
        {
            InitializeComponent();
        }
    }
}
