namespace SelroNix.GoogleApps.GMailBackup.Console.Controls
{
    partial class Messages
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitContainerV = new System.Windows.Forms.SplitContainer();
            this.treeView = new System.Windows.Forms.TreeView();
            this.splitContainerH = new System.Windows.Forms.SplitContainer();
            this.listView = new SortableListView();
            this.columnFrom = new System.Windows.Forms.ColumnHeader();
            this.columnSubject = new System.Windows.Forms.ColumnHeader();
            this.columnTo = new System.Windows.Forms.ColumnHeader();
            this.columnSent = new System.Windows.Forms.ColumnHeader();
            this.columnSize = new System.Windows.Forms.ColumnHeader();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageMessagePreview = new System.Windows.Forms.TabPage();
            this.panelWebBrowser = new System.Windows.Forms.Panel();
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.tabPageAttachmetsPreview = new System.Windows.Forms.TabPage();
            this.attachmentsPreview = new AttachmentsPreview();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonImage = new System.Windows.Forms.ToolStripButton();
            this.cmbLabel = new System.Windows.Forms.ToolStripComboBox();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusTotal = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLastBackup = new System.Windows.Forms.ToolStripStatusLabel();
            this.getMessagesWorker = new System.ComponentModel.BackgroundWorker();
            this.messagesContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.restoreMessagesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerV)).BeginInit();
            this.splitContainerV.Panel1.SuspendLayout();
            this.splitContainerV.Panel2.SuspendLayout();
            this.splitContainerV.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerH)).BeginInit();
            this.splitContainerH.Panel1.SuspendLayout();
            this.splitContainerH.Panel2.SuspendLayout();
            this.splitContainerH.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPageMessagePreview.SuspendLayout();
            this.panelWebBrowser.SuspendLayout();
            this.tabPageAttachmetsPreview.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.messagesContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerV
            // 
            this.splitContainerV.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerV.Location = new System.Drawing.Point(0, 25);
            this.splitContainerV.Name = "splitContainerV";
            // 
            // splitContainerV.Panel1
            // 
            this.splitContainerV.Panel1.Controls.Add(this.treeView);
            this.splitContainerV.Panel1Collapsed = true;
            // 
            // splitContainerV.Panel2
            // 
            this.splitContainerV.Panel2.Controls.Add(this.splitContainerH);
            this.splitContainerV.Size = new System.Drawing.Size(810, 493);
            this.splitContainerV.SplitterDistance = 218;
            this.splitContainerV.TabIndex = 0;
            // 
            // treeView
            // 
            this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView.Location = new System.Drawing.Point(0, 0);
            this.treeView.Name = "treeView";
            this.treeView.Size = new System.Drawing.Size(218, 100);
            this.treeView.TabIndex = 0;
            // 
            // splitContainerH
            // 
            this.splitContainerH.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerH.Location = new System.Drawing.Point(0, 0);
            this.splitContainerH.Name = "splitContainerH";
            this.splitContainerH.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainerH.Panel1
            // 
            this.splitContainerH.Panel1.Controls.Add(this.listView);
            // 
            // splitContainerH.Panel2
            // 
            this.splitContainerH.Panel2.Controls.Add(this.tabControl);
            this.splitContainerH.Size = new System.Drawing.Size(810, 493);
            this.splitContainerH.SplitterDistance = 265;
            this.splitContainerH.TabIndex = 0;
            // 
            // listView
            // 
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnFrom,
            this.columnSubject,
            this.columnTo,
            this.columnSent,
            this.columnSize});
            this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView.FullRowSelect = true;
            this.listView.GridLines = true;
            this.listView.HideSelection = false;
            this.listView.Location = new System.Drawing.Point(0, 0);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(810, 265);
            this.listView.SmallImageList = this.imageList;
            this.listView.TabIndex = 0;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.VirtualMode = true;
            this.listView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_ColumnClick);
            this.listView.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.listView_RetrieveVirtualItem);
            this.listView.SearchForVirtualItem += new System.Windows.Forms.SearchForVirtualItemEventHandler(this.listView_SearchForVirtualItem);
            this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
            this.listView.SizeChanged += new System.EventHandler(this.listView_SizeChanged);
            this.listView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_KeyDown);
            this.listView.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listView_MouseClick);
            // 
            // columnFrom
            // 
            this.columnFrom.Text = "From";
            this.columnFrom.Width = 200;
            // 
            // columnSubject
            // 
            this.columnSubject.Text = "Subject";
            this.columnSubject.Width = 200;
            // 
            // columnTo
            // 
            this.columnTo.Text = "To";
            this.columnTo.Width = 200;
            // 
            // columnSent
            // 
            this.columnSent.Text = "Sent";
            this.columnSent.Width = 150;
            // 
            // columnSize
            // 
            this.columnSize.Text = "Size";
            this.columnSize.Width = 100;
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageMessagePreview);
            this.tabControl.Controls.Add(this.tabPageAttachmetsPreview);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(810, 224);
            this.tabControl.TabIndex = 1;
            // 
            // tabPageMessagePreview
            // 
            this.tabPageMessagePreview.Controls.Add(this.panelWebBrowser);
            this.tabPageMessagePreview.Location = new System.Drawing.Point(4, 22);
            this.tabPageMessagePreview.Name = "tabPageMessagePreview";
            this.tabPageMessagePreview.Size = new System.Drawing.Size(802, 198);
            this.tabPageMessagePreview.TabIndex = 0;
            this.tabPageMessagePreview.Text = "Preview";
            this.tabPageMessagePreview.UseVisualStyleBackColor = true;
            // 
            // panelWebBrowser
            // 
            this.panelWebBrowser.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelWebBrowser.Controls.Add(this.webBrowser);
            this.panelWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelWebBrowser.Location = new System.Drawing.Point(0, 0);
            this.panelWebBrowser.Name = "panelWebBrowser";
            this.panelWebBrowser.Size = new System.Drawing.Size(802, 198);
            this.panelWebBrowser.TabIndex = 1;
            // 
            // webBrowser
            // 
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser.Location = new System.Drawing.Point(0, 0);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Size = new System.Drawing.Size(798, 194);
            this.webBrowser.TabIndex = 0;
            this.webBrowser.WebBrowserShortcutsEnabled = false;
            // 
            // tabPageAttachmetsPreview
            // 
            this.tabPageAttachmetsPreview.Controls.Add(this.attachmentsPreview);
            this.tabPageAttachmetsPreview.Location = new System.Drawing.Point(4, 22);
            this.tabPageAttachmetsPreview.Name = "tabPageAttachmetsPreview";
            this.tabPageAttachmetsPreview.Size = new System.Drawing.Size(802, 198);
            this.tabPageAttachmetsPreview.TabIndex = 1;
            this.tabPageAttachmetsPreview.Text = "Attachments";
            this.tabPageAttachmetsPreview.UseVisualStyleBackColor = true;
            // 
            // attachmentsPreview
            // 
            this.attachmentsPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.attachmentsPreview.Location = new System.Drawing.Point(0, 0);
            this.attachmentsPreview.Name = "attachmentsPreview";
            this.attachmentsPreview.Size = new System.Drawing.Size(802, 198);
            this.attachmentsPreview.TabIndex = 0;
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonImage,
            this.cmbLabel});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(810, 25);
            this.toolStrip.TabIndex = 1;
            this.toolStrip.Text = "toolStrip1";
            // 
            // toolStripButtonImage
            // 
            this.toolStripButtonImage.BackColor = System.Drawing.Color.Transparent;
            this.toolStripButtonImage.BackgroundImage = global::SelroNix.GoogleApps.GMailBackup.Console.Properties.Resources.mail_without_attach;
            this.toolStripButtonImage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.toolStripButtonImage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonImage.Enabled = false;
            this.toolStripButtonImage.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.toolStripButtonImage.Name = "toolStripButtonImage";
            this.toolStripButtonImage.Size = new System.Drawing.Size(23, 22);
            // 
            // cmbLabel
            // 
            this.cmbLabel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLabel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbLabel.Name = "cmbLabel";
            this.cmbLabel.Size = new System.Drawing.Size(121, 25);
            this.cmbLabel.SelectedIndexChanged += new System.EventHandler(this.cmbLabel_SelectedIndexChanged);
            // 
            // statusStrip
            // 
            this.statusStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Visible;
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusTotal,
            this.toolStripStatusLastBackup});
            this.statusStrip.Location = new System.Drawing.Point(0, 518);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(810, 22);
            this.statusStrip.TabIndex = 2;
            this.statusStrip.Text = "statusStrip1";
            // 
            // toolStripStatusTotal
            // 
            this.toolStripStatusTotal.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripStatusTotal.Name = "toolStripStatusTotal";
            this.toolStripStatusTotal.Size = new System.Drawing.Size(0, 17);
            // 
            // toolStripStatusLastBackup
            // 
            this.toolStripStatusLastBackup.Name = "toolStripStatusLastBackup";
            this.toolStripStatusLastBackup.Size = new System.Drawing.Size(0, 17);
            // 
            // getMessagesWorker
            // 
            this.getMessagesWorker.WorkerSupportsCancellation = true;
            this.getMessagesWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.getMessagesWorker_DoWork);
            this.getMessagesWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.getMessagesWorker_RunWorkerCompleted);
            // 
            // messagesContextMenu
            // 
            this.messagesContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.restoreMessagesMenuItem});
            this.messagesContextMenu.Name = "messagesContextMenu";
            this.messagesContextMenu.Size = new System.Drawing.Size(175, 48);
            // 
            // restoreMessagesMenuItem
            // 
            this.restoreMessagesMenuItem.Name = "restoreMessagesMenuItem";
            this.restoreMessagesMenuItem.Size = new System.Drawing.Size(174, 22);
            this.restoreMessagesMenuItem.Text = "&Restore messages...";
            this.restoreMessagesMenuItem.Click += new System.EventHandler(this.restoreMessagesMenuItem_Click);
            // 
            // Messages
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainerV);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.toolStrip);
            this.Name = "Messages";
            this.Size = new System.Drawing.Size(810, 540);
            this.splitContainerV.Panel1.ResumeLayout(false);
            this.splitContainerV.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerV)).EndInit();
            this.splitContainerV.ResumeLayout(false);
            this.splitContainerH.Panel1.ResumeLayout(false);
            this.splitContainerH.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerH)).EndInit();
            this.splitContainerH.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabPageMessagePreview.ResumeLayout(false);
            this.panelWebBrowser.ResumeLayout(false);
            this.tabPageAttachmetsPreview.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.messagesContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.SplitContainer splitContainerV;
        private System.Windows.Forms.SplitContainer splitContainerH;
        private System.Windows.Forms.TreeView treeView;
        private System.Windows.Forms.WebBrowser webBrowser;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripComboBox cmbLabel;
        private SortableListView listView;
        private System.Windows.Forms.ColumnHeader columnFrom;
        private System.Windows.Forms.ColumnHeader columnSubject;
        private System.Windows.Forms.ColumnHeader columnTo;
        private System.Windows.Forms.ColumnHeader columnSent;
        private System.Windows.Forms.ColumnHeader columnSize;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageMessagePreview;
        private System.Windows.Forms.TabPage tabPageAttachmetsPreview;
        private AttachmentsPreview attachmentsPreview;
        private System.Windows.Forms.Panel panelWebBrowser;
        private System.Windows.Forms.ToolStripButton toolStripButtonImage;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusTotal;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLastBackup;
        private System.ComponentModel.BackgroundWorker getMessagesWorker;
        private System.Windows.Forms.ContextMenuStrip messagesContextMenu;
        private System.Windows.Forms.ToolStripMenuItem restoreMessagesMenuItem;
    }
}
