namespace CAPE_OPEN_Thermo.Dialogs
{
    partial class InsertFlashDlg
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InsertFlashDlg));
            this.images = new System.Windows.Forms.ImageList(this.components);
            this.orientationList = new System.Windows.Forms.ComboBox();
            this.Orientation = new System.Windows.Forms.Label();
            this.basisList = new System.Windows.Forms.ComboBox();
            this.headerList = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.exampleSet = new System.Data.DataSet();
            this.exampleData = new System.Data.DataTable();
            this.exampleGrid = new System.Windows.Forms.DataGridView();
            this.cond1Label = new System.Windows.Forms.Label();
            this.okBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.pickCond1RangeBtn = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pickCond2RangeBtn = new System.Windows.Forms.Button();
            this.cond2Label = new System.Windows.Forms.Label();
            this.pickCompositionRangeBtn = new System.Windows.Forms.Button();
            this.compLabel = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.cond1Formula = new System.Windows.Forms.ComboBox();
            this.cond2Formula = new System.Windows.Forms.ComboBox();
            this.compositionFormula = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.condition1List = new System.Windows.Forms.ComboBox();
            this.condition2List = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.unitPlacementList = new System.Windows.Forms.ComboBox();
            this.solutionTypeList = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.includedItems = new System.Windows.Forms.CheckedListBox();
            ((System.ComponentModel.ISupportInitialize)(this.exampleSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.exampleData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.exampleGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // images
            // 
            this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("images.ImageStream")));
            this.images.TransparentColor = System.Drawing.Color.Transparent;
            this.images.Images.SetKeyName(0, "cancel.png");
            this.images.Images.SetKeyName(1, "ok.png");
            // 
            // orientationList
            // 
            this.orientationList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.orientationList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.orientationList.FormattingEnabled = true;
            this.orientationList.Location = new System.Drawing.Point(138, 199);
            this.orientationList.Name = "orientationList";
            this.orientationList.Size = new System.Drawing.Size(131, 21);
            this.orientationList.TabIndex = 18;
            this.orientationList.SelectedIndexChanged += new System.EventHandler(this.orientationList_SelectedIndexChanged);
            // 
            // Orientation
            // 
            this.Orientation.AutoSize = true;
            this.Orientation.Location = new System.Drawing.Point(12, 202);
            this.Orientation.Name = "Orientation";
            this.Orientation.Size = new System.Drawing.Size(58, 13);
            this.Orientation.TabIndex = 17;
            this.Orientation.Text = "Orientation";
            // 
            // basisList
            // 
            this.basisList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.basisList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.basisList.FormattingEnabled = true;
            this.basisList.Location = new System.Drawing.Point(138, 39);
            this.basisList.Name = "basisList";
            this.basisList.Size = new System.Drawing.Size(131, 21);
            this.basisList.TabIndex = 4;
            this.basisList.SelectedIndexChanged += new System.EventHandler(this.basisList_SelectedIndexChanged);
            // 
            // headerList
            // 
            this.headerList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.headerList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.headerList.FormattingEnabled = true;
            this.headerList.Location = new System.Drawing.Point(138, 226);
            this.headerList.Name = "headerList";
            this.headerList.Size = new System.Drawing.Size(131, 21);
            this.headerList.TabIndex = 20;
            this.headerList.SelectedIndexChanged += new System.EventHandler(this.headerList_SelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(12, 229);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(47, 13);
            this.label6.TabIndex = 19;
            this.label6.Text = "Headers";
            // 
            // exampleSet
            // 
            this.exampleSet.DataSetName = "NewDataSet";
            this.exampleSet.Tables.AddRange(new System.Data.DataTable[] {
            this.exampleData});
            // 
            // exampleData
            // 
            this.exampleData.TableName = "exampleData";
            // 
            // exampleGrid
            // 
            this.exampleGrid.AllowUserToAddRows = false;
            this.exampleGrid.AllowUserToDeleteRows = false;
            this.exampleGrid.AllowUserToOrderColumns = true;
            this.exampleGrid.AllowUserToResizeRows = false;
            this.exampleGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.exampleGrid.AutoGenerateColumns = false;
            this.exampleGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCellsExceptHeader;
            this.exampleGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.exampleGrid.ColumnHeadersVisible = false;
            this.exampleGrid.DataMember = "exampleData";
            this.exampleGrid.DataSource = this.exampleSet;
            this.exampleGrid.Location = new System.Drawing.Point(15, 280);
            this.exampleGrid.Name = "exampleGrid";
            this.exampleGrid.RowHeadersVisible = false;
            this.exampleGrid.Size = new System.Drawing.Size(441, 148);
            this.exampleGrid.TabIndex = 25;
            // 
            // cond1Label
            // 
            this.cond1Label.AutoSize = true;
            this.cond1Label.Location = new System.Drawing.Point(12, 122);
            this.cond1Label.Name = "cond1Label";
            this.cond1Label.Size = new System.Drawing.Size(86, 13);
            this.cond1Label.TabIndex = 9;
            this.cond1Label.Text = "Condition1 value";
            // 
            // okBtn
            // 
            this.okBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okBtn.ImageIndex = 1;
            this.okBtn.ImageList = this.images;
            this.okBtn.Location = new System.Drawing.Point(300, 434);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(75, 23);
            this.okBtn.TabIndex = 26;
            this.okBtn.Text = "&OK";
            this.okBtn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
            // 
            // cancelBtn
            // 
            this.cancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBtn.ImageIndex = 0;
            this.cancelBtn.ImageList = this.images;
            this.cancelBtn.Location = new System.Drawing.Point(381, 434);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.cancelBtn.TabIndex = 27;
            this.cancelBtn.Text = "&Cancel";
            this.cancelBtn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // pickCond1RangeBtn
            // 
            this.pickCond1RangeBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pickCond1RangeBtn.Image = ((System.Drawing.Image)(resources.GetObject("pickCond1RangeBtn.Image")));
            this.pickCond1RangeBtn.Location = new System.Drawing.Point(249, 121);
            this.pickCond1RangeBtn.Name = "pickCond1RangeBtn";
            this.pickCond1RangeBtn.Size = new System.Drawing.Size(20, 20);
            this.pickCond1RangeBtn.TabIndex = 11;
            this.pickCond1RangeBtn.UseVisualStyleBackColor = true;
            this.pickCond1RangeBtn.Click += new System.EventHandler(this.pickCond1RangeBtn_Click);
            // 
            // pickCond2RangeBtn
            // 
            this.pickCond2RangeBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pickCond2RangeBtn.Image = ((System.Drawing.Image)(resources.GetObject("pickCond2RangeBtn.Image")));
            this.pickCond2RangeBtn.Location = new System.Drawing.Point(249, 145);
            this.pickCond2RangeBtn.Name = "pickCond2RangeBtn";
            this.pickCond2RangeBtn.Size = new System.Drawing.Size(20, 20);
            this.pickCond2RangeBtn.TabIndex = 14;
            this.pickCond2RangeBtn.UseVisualStyleBackColor = true;
            this.pickCond2RangeBtn.Click += new System.EventHandler(this.pickCond2RangeBtn_Click);
            // 
            // cond2Label
            // 
            this.cond2Label.AutoSize = true;
            this.cond2Label.Location = new System.Drawing.Point(12, 148);
            this.cond2Label.Name = "cond2Label";
            this.cond2Label.Size = new System.Drawing.Size(89, 13);
            this.cond2Label.TabIndex = 12;
            this.cond2Label.Text = "Condition 2 value";
            // 
            // pickCompositionRangeBtn
            // 
            this.pickCompositionRangeBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pickCompositionRangeBtn.Image = ((System.Drawing.Image)(resources.GetObject("pickCompositionRangeBtn.Image")));
            this.pickCompositionRangeBtn.Location = new System.Drawing.Point(249, 11);
            this.pickCompositionRangeBtn.Name = "pickCompositionRangeBtn";
            this.pickCompositionRangeBtn.Size = new System.Drawing.Size(20, 20);
            this.pickCompositionRangeBtn.TabIndex = 2;
            this.pickCompositionRangeBtn.UseVisualStyleBackColor = true;
            this.pickCompositionRangeBtn.Click += new System.EventHandler(this.pickCompositionRangeBtn_Click);
            // 
            // compLabel
            // 
            this.compLabel.AutoSize = true;
            this.compLabel.Location = new System.Drawing.Point(12, 15);
            this.compLabel.Name = "compLabel";
            this.compLabel.Size = new System.Drawing.Size(113, 13);
            this.compLabel.TabIndex = 0;
            this.compLabel.Text = "Composition, [mol/mol]";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(12, 42);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(32, 13);
            this.label10.TabIndex = 3;
            this.label10.Text = "Basis";
            // 
            // cond1Formula
            // 
            this.cond1Formula.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cond1Formula.FormattingEnabled = true;
            this.cond1Formula.Location = new System.Drawing.Point(138, 120);
            this.cond1Formula.Name = "cond1Formula";
            this.cond1Formula.Size = new System.Drawing.Size(105, 21);
            this.cond1Formula.TabIndex = 10;
            this.cond1Formula.TextChanged += new System.EventHandler(this.cond1Formula_TextChanged);
            // 
            // cond2Formula
            // 
            this.cond2Formula.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cond2Formula.FormattingEnabled = true;
            this.cond2Formula.Location = new System.Drawing.Point(138, 145);
            this.cond2Formula.Name = "cond2Formula";
            this.cond2Formula.Size = new System.Drawing.Size(105, 21);
            this.cond2Formula.TabIndex = 13;
            this.cond2Formula.TextChanged += new System.EventHandler(this.cond2Formula_TextChanged);
            // 
            // compositionFormula
            // 
            this.compositionFormula.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.compositionFormula.FormattingEnabled = true;
            this.compositionFormula.Location = new System.Drawing.Point(138, 12);
            this.compositionFormula.Name = "compositionFormula";
            this.compositionFormula.Size = new System.Drawing.Size(105, 21);
            this.compositionFormula.TabIndex = 1;
            this.compositionFormula.TextChanged += new System.EventHandler(this.compositionFormula_TextChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(12, 69);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(72, 13);
            this.label9.TabIndex = 5;
            this.label9.Text = "First condition";
            // 
            // condition1List
            // 
            this.condition1List.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.condition1List.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.condition1List.FormattingEnabled = true;
            this.condition1List.Location = new System.Drawing.Point(138, 66);
            this.condition1List.Name = "condition1List";
            this.condition1List.Size = new System.Drawing.Size(131, 21);
            this.condition1List.TabIndex = 6;
            this.condition1List.SelectedIndexChanged += new System.EventHandler(this.condition1List_SelectedIndexChanged);
            // 
            // condition2List
            // 
            this.condition2List.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.condition2List.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.condition2List.FormattingEnabled = true;
            this.condition2List.Location = new System.Drawing.Point(138, 93);
            this.condition2List.Name = "condition2List";
            this.condition2List.Size = new System.Drawing.Size(131, 21);
            this.condition2List.TabIndex = 8;
            this.condition2List.SelectedIndexChanged += new System.EventHandler(this.condition2List_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 96);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(90, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "Second condition";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(12, 256);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(78, 13);
            this.label7.TabIndex = 21;
            this.label7.Text = "Unit placement";
            // 
            // unitPlacementList
            // 
            this.unitPlacementList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.unitPlacementList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.unitPlacementList.FormattingEnabled = true;
            this.unitPlacementList.Location = new System.Drawing.Point(138, 253);
            this.unitPlacementList.Name = "unitPlacementList";
            this.unitPlacementList.Size = new System.Drawing.Size(131, 21);
            this.unitPlacementList.TabIndex = 22;
            this.unitPlacementList.SelectedIndexChanged += new System.EventHandler(this.unitPlacementList_SelectedIndexChanged);
            // 
            // solutionTypeList
            // 
            this.solutionTypeList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.solutionTypeList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.solutionTypeList.FormattingEnabled = true;
            this.solutionTypeList.Location = new System.Drawing.Point(138, 172);
            this.solutionTypeList.Name = "solutionTypeList";
            this.solutionTypeList.Size = new System.Drawing.Size(131, 21);
            this.solutionTypeList.TabIndex = 16;
            this.solutionTypeList.SelectedIndexChanged += new System.EventHandler(this.solutionTypeList_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 175);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(68, 13);
            this.label2.TabIndex = 15;
            this.label2.Text = "Solution type";
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(275, 12);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(39, 13);
            this.label3.TabIndex = 23;
            this.label3.Text = "Output";
            // 
            // includedItems
            // 
            this.includedItems.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.includedItems.FormattingEnabled = true;
            this.includedItems.IntegralHeight = false;
            this.includedItems.Location = new System.Drawing.Point(277, 26);
            this.includedItems.Name = "includedItems";
            this.includedItems.Size = new System.Drawing.Size(179, 248);
            this.includedItems.TabIndex = 24;
            this.includedItems.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.includedItems_ItemCheck);
            // 
            // InsertFlashDlg
            // 
            this.AcceptButton = this.okBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new System.Drawing.Size(464, 469);
            this.Controls.Add(this.includedItems);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.solutionTypeList);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.condition2List);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.condition1List);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.compositionFormula);
            this.Controls.Add(this.cond2Formula);
            this.Controls.Add(this.cond1Formula);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.pickCompositionRangeBtn);
            this.Controls.Add(this.compLabel);
            this.Controls.Add(this.pickCond2RangeBtn);
            this.Controls.Add(this.cond2Label);
            this.Controls.Add(this.pickCond1RangeBtn);
            this.Controls.Add(this.cond1Label);
            this.Controls.Add(this.exampleGrid);
            this.Controls.Add(this.unitPlacementList);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.headerList);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.basisList);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.orientationList);
            this.Controls.Add(this.Orientation);
            this.Controls.Add(this.okBtn);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(434, 436);
            this.Name = "InsertFlashDlg";
            this.Text = "Insert Phase Equilibrium";
            ((System.ComponentModel.ISupportInitialize)(this.exampleSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.exampleData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.exampleGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.ImageList images;
        private System.Windows.Forms.ComboBox orientationList;
        private System.Windows.Forms.Label Orientation;
        private System.Windows.Forms.Button okBtn;
        private System.Windows.Forms.ComboBox basisList;
        private System.Windows.Forms.ComboBox headerList;
        private System.Windows.Forms.Label label6;
        private System.Data.DataSet exampleSet;
        private System.Data.DataTable exampleData;
        private System.Windows.Forms.DataGridView exampleGrid;
        private System.Windows.Forms.Label cond1Label;
        private System.Windows.Forms.Button pickCond1RangeBtn;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Button pickCond2RangeBtn;
        private System.Windows.Forms.Label cond2Label;
        private System.Windows.Forms.Button pickCompositionRangeBtn;
        private System.Windows.Forms.Label compLabel;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ComboBox cond1Formula;
        private System.Windows.Forms.ComboBox cond2Formula;
        private System.Windows.Forms.ComboBox compositionFormula;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox condition1List;
        private System.Windows.Forms.ComboBox condition2List;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox unitPlacementList;
        private System.Windows.Forms.ComboBox solutionTypeList;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckedListBox includedItems;
    }
}
