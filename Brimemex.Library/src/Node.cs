/*
 * Keeps a WinForms TreeView in step with Folder rows of the session company. DrawNodes fills only
 * top-level nodes, and LoadChildren fetches a node's children when first asked; Add and Rename
 * write the database as well as the tree. Each node's Name holds the folder Key and its Tag holds
 * the FolderID, which the lookups rely on. Every method opens its own DatabaseContext.
 */
using Brimemex.Core.Entities;
using Brimemex.Core.Entities.Library;
using System;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Brimemex.Library.Classes
{
    public class Node
    {
        public static async Task<TreeNode> Add(bool isRoot, TreeView treeView)
        {
            DatabaseContext db = new DatabaseContext();
            TreeNode newNode = new TreeNode();
            TreeNode selectedNode = treeView.SelectedNode;
            string input = "";
            string description = "";                
            string ParentKey = "";
            // Text and description are fixed, so every new folder is shown as "Folder" and the
            // check below passes.
            input = "Folder";     
            description = "Folder";

            if (input.Trim() != "")
            {
                Company company = await db.Companies.FindAsync(Session.Company.CompanyID);
                Folder folderItem = new Folder();
				folderItem.CreatedBy = Session.User.UserName;
				newNode.Text = input;
                newNode.ToolTipText = description;
                // The GUID becomes both the node Name and the folder Key, which child rows store
                // as their ParentKey.
                newNode.Name = Guid.NewGuid().ToString();
				
				// The non-root branch needs treeView.SelectedNode to be non-null.
				if (isRoot == false)
                {
                    treeView.SelectedNode.Nodes.Add(newNode);
                    treeView.SelectedNode.ExpandAll();
                    ParentKey = selectedNode.Name;
                }
                else
                {
					// "Folder" as ParentKey marks a top-level row, matching the DrawNodes filter.
					ParentKey = "Folder";                      
					treeView.Nodes.Add(newNode);
                }

                folderItem.RootKey = Session.ControlParameter;
				folderItem.Value = input;
                folderItem.Description = description;
                folderItem.Key = newNode.Name;
                folderItem.ParentKey = ParentKey;              
                folderItem.Company = company;
                db.Folders.Add(folderItem);
                await db.SaveChangesAsync();
                // Tag is set after saving so it takes the FolderID as it stands once the row is
                // stored.
                newNode.Tag = folderItem.FolderID;            
			}

            return newNode;
        }

        public static async Task Rename(TreeNode treeNode, string newName)
        {
            DatabaseContext db = new DatabaseContext();


            if (treeNode.Tag != null)
            {
                // Tag must hold a boxed long; any other boxed type makes the unboxing cast throw.
                Folder folderItem = await db.Folders.FindAsync(((long)treeNode.Tag));

                if (folderItem != null)
                {

					folderItem.Description = newName;
					folderItem.Value = newName;
                    // Renaming also overwrites CreatedAt and CreatedBy with the current time and
                    // user.
                    folderItem.CreatedAt = DateTime.Now;
					folderItem.CreatedBy = Session.User.UserName;
					await db.SaveChangesAsync();
                }
            }
        }

        public static async Task DrawNodes(TreeView treeView)
        {
            DatabaseContext db = new DatabaseContext();
            // Clearing drops any loaded children; LoadChildren rebuilds them on demand.
            treeView.Nodes.Clear();

            // Only non-deleted root rows are taken, with no ordering, unlike LoadChildren.
            var folders =
                            await (from f in db.Folders
                                    where f.Company.CompanyID == Session.Company.CompanyID && f.IsDeleted == false && f.ParentKey == "Folder"
                                    select f
                        ).ToListAsync();

            foreach (var folderItem in folders)
            {
                TreeNode node = new TreeNode();
					node.Text = folderItem.Value;
					node.ToolTipText = folderItem.Description;
				    node.Tag = folderItem.FolderID;
				    node.Name = folderItem.Key;
				    treeView.Nodes.Add(node);                
            }

		}

        public static async Task LoadChildren(TreeNode treeNode)
        {

            DatabaseContext db = new DatabaseContext();


            if (treeNode != null)
            {
                // A node that already has children is left unchanged, so repeated calls don't add
                // duplicates.
                if (treeNode.Nodes.Count == 0)
                {
					Folder selectedFolder = await db.Folders.FindAsync((long)treeNode.Tag);

                    if (selectedFolder != null)
                    {
						// Children are matched by ParentKey against the parent's Key and sorted by
						// DisplayOrder.
						var folders =
                                    await (from f in db.Folders
                                           where f.Company.CompanyID == Session.Company.CompanyID && f.IsDeleted == false && f.ParentKey == selectedFolder.Key
									       orderby f.DisplayOrder ascending
							           select f
                        ).ToListAsync();

                        foreach (var folderItem in folders)
                        {
							TreeNode node = new TreeNode();
							node.Text = folderItem.Value;
							node.ToolTipText = folderItem.Description;
							node.Tag = folderItem.FolderID;
							node.Name = folderItem.Key;
							treeNode.Nodes.Add(node);
						}
                        // ExpandAll opens the whole subtree below this node, not just one level.
                        treeNode.ExpandAll();
                    }
                }
            }
        }
    }
}
