/*
 * Shows a file-open dialog and returns the chosen path, or null when the user cancels; the tree
 * node argument is not read.
 */
using Brimemex.Core.Entities;
using Brimemex.Core.Entities.Library;
using System.Windows.Forms;

namespace Brimemex.Library.Classes
{
	internal class LibraryFile
	{
		public static string Add(TreeNode treeNode)
		{
			// FilterIndex is 1-based, so 2 preselects "All files" rather than PDF.
			OpenFileDialog openFileDialog1 = new OpenFileDialog()
			{
				Title = "Browse files",
				CheckFileExists = true,
				CheckPathExists = true,
				DefaultExt = "pdf",
				Filter = "PDF Files (*.pdf)|*.pdf|All files (*.*)|*.*",
				FilterIndex = 2,
				RestoreDirectory = true,
				ReadOnlyChecked = true,
				ShowReadOnly = true
			};

			if (openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				return openFileDialog1.FileName;
			}

			return null;
		}
	}
}
