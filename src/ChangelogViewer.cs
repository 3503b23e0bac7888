using System;
using System.Windows.Forms;

namespace LT55AutoUpdate
{
    public partial class ChangelogViewer : Form
    {
        //-----------------------------------------------------------------------------------
        //constructor
        public ChangelogViewer()
        {
            InitializeComponent();
        }

        //-----------------------------------------------------------------------------------
        // Shows the changes of every build above the installed version up to the available one.
        public static void DisplayChangeLog(IWin32Window owner)
        {
            using (ChangelogViewer viewer = new ChangelogViewer())
            {
                viewer.ChangeLogET.Text = AutoUpdate.ChangeLog(AutoUpdate.CurrentVersion(), AutoUpdate.AvailableVersion());
                viewer.ShowDialog(owner);
            }
        }
    }
}
