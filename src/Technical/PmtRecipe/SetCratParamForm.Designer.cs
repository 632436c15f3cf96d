namespace Zenrolor.Action.ChemicalWeighing.Technical.PmtRecipe
{
    partial class SetCratParamForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.DGVCratParam = new System.Windows.Forms.DataGridView();
            this.Index_Id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnParamName = new DataGridViewComboEditBoxColumn();
            this.ColumnParamValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.dataGridViewComboEditBoxColumn1 = new DataGridViewComboEditBoxColumn();
            this.contextMenuStripCratParam = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDel = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.DGVCratParam)).BeginInit();
            this.contextMenuStripCratParam.SuspendLayout();
            this.SuspendLayout();
            // 
            // DGVCratParam
            // 
            this.DGVCratParam.AllowUserToAddRows = false;
            this.DGVCratParam.AllowUserToDeleteRows = false;
            this.DGVCratParam.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.DGVCratParam.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGVCratParam.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Index_Id,
            this.ColumnParamName,
            this.ColumnParamValue});
            this.DGVCratParam.ContextMenuStrip = this.contextMenuStripCratParam;
            this.DGVCratParam.Location = new System.Drawing.Point(12, 12);
            this.DGVCratParam.Name = "DGVCratParam";
            this.DGVCratParam.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.DGVCratParam.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.DGVCratParam.RowTemplate.Height = 23;
            this.DGVCratParam.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DGVCratParam.Size = new System.Drawing.Size(434, 388);
            this.DGVCratParam.TabIndex = 9;
            this.DGVCratParam.RowHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.DGVCratParam_RowHeaderMouseClick);
            this.DGVCratParam.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.DGVCratParam_RowsAdded);
            // 
            // Index_Id
            // 
            this.Index_Id.HeaderText = "序号";
            this.Index_Id.Name = "Index_Id";
            // 
            // ColumnParamName
            // 
            this.ColumnParamName.HeaderText = "参数名称";
            this.ColumnParamName.Name = "ColumnParamName";
            this.ColumnParamName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // ColumnParamValue
            // 
            this.ColumnParamValue.HeaderText = "参数值";
            this.ColumnParamValue.Name = "ColumnParamValue";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("宋体", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnCancel.Location = new System.Drawing.Point(343, 406);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 32);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.Font = new System.Drawing.Font("宋体", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnOk.Location = new System.Drawing.Point(254, 406);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(72, 32);
            this.btnOk.TabIndex = 10;
            this.btnOk.Text = "确定(&O)";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // dataGridViewComboEditBoxColumn1
            // 
            this.dataGridViewComboEditBoxColumn1.HeaderText = "参数名称";
            this.dataGridViewComboEditBoxColumn1.Name = "dataGridViewComboEditBoxColumn1";
            this.dataGridViewComboEditBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewComboEditBoxColumn1.Width = 131;
            // 
            // contextMenuStripCratParam
            // 
            this.contextMenuStripCratParam.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStripCratParam.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemAdd,
            this.toolStripMenuItemDel});
            this.contextMenuStripCratParam.Name = "contextMenuStripCratParam";
            this.contextMenuStripCratParam.Size = new System.Drawing.Size(101, 48);
            // 
            // toolStripMenuItemAdd
            // 
            this.toolStripMenuItemAdd.Name = "toolStripMenuItemAdd";
            this.toolStripMenuItemAdd.Size = new System.Drawing.Size(100, 22);
            this.toolStripMenuItemAdd.Text = "增加";
            this.toolStripMenuItemAdd.Click += new System.EventHandler(this.toolStripMenuItemAdd_Click);
            // 
            // toolStripMenuItemDel
            // 
            this.toolStripMenuItemDel.Name = "toolStripMenuItemDel";
            this.toolStripMenuItemDel.Size = new System.Drawing.Size(100, 22);
            this.toolStripMenuItemDel.Text = "删除";
            this.toolStripMenuItemDel.Click += new System.EventHandler(this.toolStripMenuItemDel_Click);
            // 
            // SetCratParamForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(458, 450);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.DGVCratParam);
            this.Name = "SetCratParamForm";
            this.Text = "设置工艺参数";
            this.Load += new System.EventHandler(this.Form_Load);
            ((System.ComponentModel.ISupportInitialize)(this.DGVCratParam)).EndInit();
            this.contextMenuStripCratParam.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView DGVCratParam;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.DataGridViewTextBoxColumn Index_Id;
        private DataGridViewComboEditBoxColumn ColumnParamName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnParamValue;
        private DataGridViewComboEditBoxColumn dataGridViewComboEditBoxColumn1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripCratParam;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAdd;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDel;
    }
}
