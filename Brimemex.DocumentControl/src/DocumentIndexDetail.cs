/*
 * Shows one DocumentIndex record in two property grids, one per tab. On load, if no record was
 * assigned, it parses the session's control parameter as an ID and fetches that record. SetDetail
 * and SetRecurring then each build their own DatabaseContext, entity set, where clause and query
 * for that ID. Each passes these to its grid with a different group-name filter and awaits
 * DrawGrid.
 */
using Brimemex.Core.Controls;
using Brimemex.Core.Entities;
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.ProgressBar;

namespace Brimemex.DocumentControl.Controls
{
    public partial class DocumentIndexDetail : UserControl
    {

        /// <summary>
        /// Assign this before the control loads to skip the lookup by the session parameter.
        /// </summary>
        public Core.Entities.DocumentIndex DocumentIndex { get; set; }
        public DocumentIndexDetail()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opened from the menu, the control's parameter names the DocumentIndexID to show.
        /// </summary>
        private async void DocumentIndexDetail_Load(object sender, EventArgs e)
        {
            // If ControlParameter is not a valid long, or FindAsync finds no row, DocumentIndex
            // stays null and neither grid is drawn.
            if (DocumentIndex == null && long.TryParse(Session.ControlParameter, out long documentIndexID))
                DocumentIndex = await new DatabaseContext().DocumentIndexes.FindAsync(documentIndexID);

            if (DocumentIndex != null)
            {
                // Both methods dereference DocumentIndex, so they run only after the null check,
                // one after the other.
                await SetDetail();
                await SetRecurring();
            }
        }

        private void tpDetail_Click(object sender, EventArgs e)
        {

        }

        private void tmrGUI_Tick(object sender, EventArgs e)
        {
            // The timer starts enabled at 500 ms, so this first tick switches it off and it never
            // fires again.
            tmrGUI.Enabled = false;
        }

        public async Task SetDetail()
        {
            var DB = new Core.Entities.DatabaseContext();
            string className = "Brimemex.Core.Entities.DocumentIndex";
            DbSet classInstance = DB.Set(className);

            // The text filter and the LINQ query select the same row; for ID 42 this gives
            // "DocumentIndexID = 42".
            string whereClause = $"DocumentIndexID = {DocumentIndex.DocumentIndexID}";

            var query = DB.DocumentIndexes.Where(documentIndex => documentIndex.DocumentIndexID == DocumentIndex.DocumentIndexID);

            pgMain.DB = DB;
            pgMain.ClassInstance = classInstance;
            pgMain.Query = query;
            pgMain.ClassName = className;
            pgMain.GroupNameFilter = "Audit";
            pgMain.WhereClause = whereClause;
            await pgMain.DrawGrid(true);

        }

        /// <summary>
        /// Same steps as SetDetail, but for pgRecurring with group filter "Schedule"; each call
        /// opens a new context and leaves it assigned to the grid.
        /// </summary>
        public async Task SetRecurring()
        {
            var DB = new Core.Entities.DatabaseContext();
            string className = "Brimemex.Core.Entities.DocumentIndex";
            DbSet classInstance = DB.Set(className);

            string whereClause = $"DocumentIndexID = {DocumentIndex.DocumentIndexID}";

            var query = DB.DocumentIndexes.Where(documentIndex => documentIndex.DocumentIndexID == DocumentIndex.DocumentIndexID);

            pgRecurring.DB = DB;
            pgRecurring.ClassInstance = classInstance;
            pgRecurring.Query = query;
            pgRecurring.ClassName = className;
            pgRecurring.GroupNameFilter = "Schedule";
            pgRecurring.WhereClause = whereClause;
            await pgRecurring.DrawGrid(true);

        }

        private void pgMain_Load(object sender, EventArgs e)
        {

        }
    }
}
