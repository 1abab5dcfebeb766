using System;
using System.Windows.Forms;
using ZALVITIA.Migration;

namespace ZALVITIA.UI.Forms
{
    static class Program
    {
        /// <summary>
        /// Without an argument the window opens on a new project; a project key as the first
        /// argument opens that project.
        /// </summary>
        [STAThread]
        static void Main(string[] arguments)
        {
            //  Set AppDomain data to point to the common data folder.
            AppDomain.CurrentDomain.SetData("DataDirectory", Common.AssemblyInfoHelper.CommonDataPath);

            //  Create the store on first start, then bring it up to date.
            DbManager.CreateDatabase("zalvitia");
            DbManager.MigrateUp("zalvitia");

            int? projectPK = null;
            if (arguments.Length > 0)
            {
                projectPK = int.Parse(arguments[0]);
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new ProjectMaintenance(projectPK));
        }
    }
}
