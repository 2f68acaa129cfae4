namespace CAPE_OPEN_Thermo.Dialogs
{
    partial class InsertTwoPhasePropDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InsertTwoPhasePropDlg));
            this.images = new System.Windows.Forms.ImageList(this.components);
            this.orientationList = new System.Windows.Forms.ComboBox();
            this.Orientation = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.propertyList = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.uomText = new System.Windows.Forms.TextBox();
            this.headerList = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.unitPlacementList = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.exampleSet = new System.Data.DataSet();
            this.exampleData = new System.Data.DataTable();
            this.exampleGrid = new System.Windows.Forms.DataGridView();
            this.label2 = new System.Windows.Forms.Label();
            this.okBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.pickTemperatureRangeBtn = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.phase1List = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.pickPressureRangeBtn = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.pickComposition1RangeBtn = new System.Windows.Forms.Button();
            this.comp1Label = new System.Windows.Forms.Label();
            this.compBasisList = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.transposed = new System.Windows.Forms.CheckBox();
            this.insertPhaseInHeader = new System.Windows.Forms.CheckBox();
            this.temperatureFormula = new System.Windows.Forms.ComboBox();
            this.pressureFormula = new System.Windows.Forms.ComboBox();
            this.composition1Formula = new System.Windows.Forms.ComboBox();
            this.phase2List = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.composition2Formula = new System.Windows.Forms.ComboBox();
            this.pickComposition2RangeBtn = new System.Windows.Forms.Button();
            this.comp2Label = new System.Windows.Forms.Label();
            this.derivativePhase = new System.Windows.Forms.ComboBox();
            this.Derivatives = new System.Windows.Forms.Label();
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
            this.orientationList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.orientationList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.orientationList.FormattingEnabled = true;
            this.orientationList.Location = new System.Drawing.Point(173, 251);
            this.orientationList.Name = "orientationList";
            this.orientationList.Size = new System.Drawing.Size(183, 21);
            this.orientationList.TabIndex = 23;
            this.orientationList.SelectedIndexChanged += new System.EventHandler(this.orientationList_SelectedIndexChanged);
            // 
            // Orientation
            // 
            this.Orientation.AutoSize = true;
            this.Orientation.Location = new System.Drawing.Point(12, 254);
            this.Orientation.Name = "Orientation";
            this.Orientation.Size = new System.Drawing.Size(58, 13);
            this.Orientation.TabIndex = 22;
            this.Orientation.Text = "Orientation";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 15);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(46, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Property";
            // 
            // propertyList
            // 
            this.propertyList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.propertyList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.propertyList.FormattingEnabled = true;
            this.propertyList.Location = new System.Drawing.Point(173, 12);
            this.propertyList.Name = "propertyList";
            this.propertyList.Size = new System.Drawing.Size(183, 21);
            this.propertyList.TabIndex = 1;
            this.propertyList.SelectedIndexChanged += new System.EventHandler(this.propList_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 356);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(81, 13);
            this.label5.TabIndex = 28;
            this.label5.Text = "Unit of measure";
            // 
            // uomText
            // 
            this.uomText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uomText.Location = new System.Drawing.Point(173, 353);
            this.uomText.Name = "uomText";
            this.uomText.ReadOnly = true;
            this.uomText.Size = new System.Drawing.Size(183, 20);
            this.uomText.TabIndex = 29;
            // 
            // headerList
            // 
            this.headerList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.headerList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.headerList.FormattingEnabled = true;
            this.headerList.Location = new System.Drawing.Point(173, 303);
            this.headerList.Name = "headerList";
            this.headerList.Size = new System.Drawing.Size(183, 21);
            this.headerList.TabIndex = 26;
            this.headerList.SelectedIndexChanged += new System.EventHandler(this.headerList_SelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(12, 306);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(47, 13);
            this.label6.TabIndex = 25;
            this.label6.Text = "Headers";
            // 
            // unitPlacementList
            // 
            this.unitPlacementList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.unitPlacementList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.unitPlacementList.FormattingEnabled = true;
            this.unitPlacementList.Location = new System.Drawing.Point(173, 379);
            this.unitPlacementList.Name = "unitPlacementList";
            this.unitPlacementList.Size = new System.Drawing.Size(183, 21);
            this.unitPlacementList.TabIndex = 31;
            this.unitPlacementList.SelectedIndexChanged += new System.EventHandler(this.unitPlacementList_SelectedIndexChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(12, 382);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(78, 13);
            this.label7.TabIndex = 30;
            this.label7.Text = "Unit placement";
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
            this.exampleGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.exampleGrid.AutoGenerateColumns = false;
            this.exampleGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCellsExceptHeader;
            this.exampleGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.exampleGrid.ColumnHeadersVisible = false;
            this.exampleGrid.DataMember = "exampleData";
            this.exampleGrid.DataSource = this.exampleSet;
            this.exampleGrid.Location = new System.Drawing.Point(17, 406);
            this.exampleGrid.Name = "exampleGrid";
            this.exampleGrid.RowHeadersVisible = false;
            this.exampleGrid.Size = new System.Drawing.Size(339, 220);
            this.exampleGrid.TabIndex = 32;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 122);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(86, 13);
            this.label2.TabIndex = 8;
            this.label2.Text = "Temperature, [K]";
            // 
            // okBtn
            // 
            this.okBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.okBtn.ImageIndex = 1;
            this.okBtn.ImageList = this.images;
            this.okBtn.Location = new System.Drawing.Point(200, 632);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(75, 23);
            this.okBtn.TabIndex = 33;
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
            this.cancelBtn.Location = new System.Drawing.Point(281, 632);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.cancelBtn.TabIndex = 34;
            this.cancelBtn.Text = "&Cancel";
            this.cancelBtn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // pickTemperatureRangeBtn
            // 
            this.pickTemperatureRangeBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pickTemperatureRangeBtn.Image = ((System.Drawing.Image)(resources.GetObject("pickTemperatureRangeBtn.Image")));
            this.pickTemperatureRangeBtn.Location = new System.Drawing.Point(336, 119);
            this.pickTemperatureRangeBtn.Name = "pickTemperatureRangeBtn";
            this.pickTemperatureRangeBtn.Size = new System.Drawing.Size(20, 20);
            this.pickTemperatureRangeBtn.TabIndex = 10;
            this.pickTemperatureRangeBtn.UseVisualStyleBackColor = true;
            this.pickTemperatureRangeBtn.Click += new System.EventHandler(this.pickTemperatureRangeBtn_Click);
            // 
            // phase1List
            // 
            this.phase1List.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.phase1List.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.phase1List.FormattingEnabled = true;
            this.phase1List.Location = new System.Drawing.Point(173, 39);
            this.phase1List.Name = "phase1List";
            this.phase1List.Size = new System.Drawing.Size(183, 21);
            this.phase1List.TabIndex = 3;
            this.phase1List.SelectedIndexChanged += new System.EventHandler(this.phase1List_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 42);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(46, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Phase 1";
            // 
            // pickPressureRangeBtn
            // 
            this.pickPressureRangeBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pickPressureRangeBtn.Image = ((System.Drawing.Image)(resources.GetObject("pickPressureRangeBtn.Image")));
            this.pickPressureRangeBtn.Location = new System.Drawing.Point(336, 145);
            this.pickPressureRangeBtn.Name = "pickPressureRangeBtn";
            this.pickPressureRangeBtn.Size = new System.Drawing.Size(20, 20);
            this.pickPressureRangeBtn.TabIndex = 13;
            this.pickPressureRangeBtn.UseVisualStyleBackColor = true;
            this.pickPressureRangeBtn.Click += new System.EventHandler(this.pickPressureRangeBtn_Click);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(12, 148);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(73, 13);
            this.label8.TabIndex = 11;
            this.label8.Text = "Pressure, [Pa]";
            // 
            // pickComposition1RangeBtn
            // 
            this.pickComposition1RangeBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pickComposition1RangeBtn.Image = ((System.Drawing.Image)(resources.GetObject("pickComposition1RangeBtn.Image")));
            this.pickComposition1RangeBtn.Location = new System.Drawing.Point(336, 171);
            this.pickComposition1RangeBtn.Name = "pickComposition1RangeBtn";
            this.pickComposition1RangeBtn.Size = new System.Drawing.Size(20, 20);
            this.pickComposition1RangeBtn.TabIndex = 16;
            this.pickComposition1RangeBtn.UseVisualStyleBackColor = true;
            this.pickComposition1RangeBtn.Click += new System.EventHandler(this.pickComposition1RangeBtn_Click);
            // 
            // comp1Label
            // 
            this.comp1Label.AutoSize = true;
            this.comp1Label.Location = new System.Drawing.Point(12, 174);
            this.comp1Label.Name = "comp1Label";
            this.comp1Label.Size = new System.Drawing.Size(155, 13);
            this.comp1Label.TabIndex = 14;
            this.comp1Label.Text = "Phase 1 Composition, [mol/mol]";
            // 
            // compBasisList
            // 
            this.compBasisList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.compBasisList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.compBasisList.FormattingEnabled = true;
            this.compBasisList.Location = new System.Drawing.Point(173, 224);
            this.compBasisList.Name = "compBasisList";
            this.compBasisList.Size = new System.Drawing.Size(183, 21);
            this.compBasisList.TabIndex = 21;
            this.compBasisList.SelectedIndexChanged += new System.EventHandler(this.compBasisList_SelectedIndexChanged);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(12, 227);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(91, 13);
            this.label10.TabIndex = 20;
            this.label10.Text = "Composition basis";
            // 
            // transposed
            // 
            this.transposed.AutoSize = true;
            this.transposed.Location = new System.Drawing.Point(173, 278);
            this.transposed.Name = "transposed";
            this.transposed.Size = new System.Drawing.Size(77, 17);
            this.transposed.TabIndex = 24;
            this.transposed.Text = "Tranposed";
            this.transposed.UseVisualStyleBackColor = true;
            this.transposed.CheckedChanged += new System.EventHandler(this.transposed_CheckedChanged);
            // 
            // insertPhaseInHeader
            // 
            this.insertPhaseInHeader.AutoSize = true;
            this.insertPhaseInHeader.Location = new System.Drawing.Point(173, 330);
            this.insertPhaseInHeader.Name = "insertPhaseInHeader";
            this.insertPhaseInHeader.Size = new System.Drawing.Size(127, 17);
            this.insertPhaseInHeader.TabIndex = 27;
            this.insertPhaseInHeader.Text = "Include phase names";
            this.insertPhaseInHeader.UseVisualStyleBackColor = true;
            this.insertPhaseInHeader.CheckedChanged += new System.EventHandler(this.insertPhaseInHeader_CheckedChanged);
            // 
            // temperatureFormula
            // 
            this.temperatureFormula.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.temperatureFormula.FormattingEnabled = true;
            this.temperatureFormula.Location = new System.Drawing.Point(173, 120);
            this.temperatureFormula.Name = "temperatureFormula";
            this.temperatureFormula.Size = new System.Drawing.Size(157, 21);
            this.temperatureFormula.TabIndex = 9;
            this.temperatureFormula.TextChanged += new System.EventHandler(this.temperatureFormula_TextChanged);
            // 
            // pressureFormula
            // 
            this.pressureFormula.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pressureFormula.FormattingEnabled = true;
            this.pressureFormula.Location = new System.Drawing.Point(173, 145);
            this.pressureFormula.Name = "pressureFormula";
            this.pressureFormula.Size = new System.Drawing.Size(157, 21);
            this.pressureFormula.TabIndex = 12;
            this.pressureFormula.TextChanged += new System.EventHandler(this.pressureFormula_TextChanged);
            // 
            // composition1Formula
            // 
            this.composition1Formula.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.composition1Formula.FormattingEnabled = true;
            this.composition1Formula.Location = new System.Drawing.Point(173, 170);
            this.composition1Formula.Name = "composition1Formula";
            this.composition1Formula.Size = new System.Drawing.Size(157, 21);
            this.composition1Formula.TabIndex = 15;
            this.composition1Formula.TextChanged += new System.EventHandler(this.composition1Formula_TextChanged);
            // 
            // phase2List
            // 
            this.phase2List.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.phase2List.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.phase2List.FormattingEnabled = true;
            this.phase2List.Location = new System.Drawing.Point(173, 66);
            this.phase2List.Name = "phase2List";
            this.phase2List.Size = new System.Drawing.Size(183, 21);
            this.phase2List.TabIndex = 5;
            this.phase2List.SelectedIndexChanged += new System.EventHandler(this.phase2List_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 69);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(46, 13);
            this.label4.TabIndex = 4;
            this.label4.Text = "Phase 2";
            // 
            // composition2Formula
            // 
            this.composition2Formula.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.composition2Formula.FormattingEnabled = true;
            this.composition2Formula.Location = new System.Drawing.Point(173, 197);
            this.composition2Formula.Name = "composition2Formula";
            this.composition2Formula.Size = new System.Drawing.Size(157, 21);
            this.composition2Formula.TabIndex = 18;
            this.composition2Formula.TextChanged += new System.EventHandler(this.composition2Formula_TextChanged);
            // 
            // pickComposition2RangeBtn
            // 
            this.pickComposition2RangeBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pickComposition2RangeBtn.Image = ((System.Drawing.Image)(resources.GetObject("pickComposition2RangeBtn.Image")));
            this.pickComposition2RangeBtn.Location = new System.Drawing.Point(336, 198);
            this.pickComposition2RangeBtn.Name = "pickComposition2RangeBtn";
            this.pickComposition2RangeBtn.Size = new System.Drawing.Size(20, 20);
            this.pickComposition2RangeBtn.TabIndex = 19;
            this.pickComposition2RangeBtn.UseVisualStyleBackColor = true;
            this.pickComposition2RangeBtn.Click += new System.EventHandler(this.pickComposition2RangeBtn_Click);
            // 
            // comp2Label
            // 
            this.comp2Label.AutoSize = true;
            this.comp2Label.Location = new System.Drawing.Point(12, 201);
            this.comp2Label.Name = "comp2Label";
            this.comp2Label.Size = new System.Drawing.Size(155, 13);
            this.comp2Label.TabIndex = 17;
            this.comp2Label.Text = "Phase 2 Composition, [mol/mol]";
            // 
            // derivativePhase
            // 
            this.derivativePhase.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.derivativePhase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.derivativePhase.FormattingEnabled = true;
            this.derivativePhase.Location = new System.Drawing.Point(173, 92);
            this.derivativePhase.Name = "derivativePhase";
            this.derivativePhase.Size = new System.Drawing.Size(183, 21);
            this.derivativePhase.TabIndex = 7;
            this.derivativePhase.SelectedIndexChanged += new System.EventHandler(this.derivativePhase_SelectedIndexChanged);
            // 
            // Derivatives
            // 
            this.Derivatives.AutoSize = true;
            this.Derivatives.Location = new System.Drawing.Point(12, 95);
            this.Derivatives.Name = "Derivatives";
            this.Derivatives.Size = new System.Drawing.Size(60, 13);
            this.Derivatives.TabIndex = 6;
            this.Derivatives.Text = "Derivatives";
            // 
            // InsertTwoPhasePropDlg
            // 
            this.AcceptButton = this.okBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new System.Drawing.Size(364, 667);
            this.Controls.Add(this.Derivatives);
            this.Controls.Add(this.derivativePhase);
            this.Controls.Add(this.composition2Formula);
            this.Controls.Add(this.pickComposition2RangeBtn);
            this.Controls.Add(this.comp2Label);
            this.Controls.Add(this.phase2List);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.composition1Formula);
            this.Controls.Add(this.pressureFormula);
            this.Controls.Add(this.temperatureFormula);
            this.Controls.Add(this.insertPhaseInHeader);
            this.Controls.Add(this.transposed);
            this.Controls.Add(this.compBasisList);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.pickComposition1RangeBtn);
            this.Controls.Add(this.comp1Label);
            this.Controls.Add(this.pickPressureRangeBtn);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.phase1List);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pickTemperatureRangeBtn);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.exampleGrid);
            this.Controls.Add(this.unitPlacementList);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.headerList);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.uomText);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.propertyList);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.orientationList);
            this.Controls.Add(this.Orientation);
            this.Controls.Add(this.okBtn);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(327, 525);
            this.Name = "InsertTwoPhasePropDlg";
            this.Text = "Insert Two-Phase Property";
            ((System.ComponentModel.ISupportInitialize)(this.exampleSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.exampleData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.exampleGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.ImageList images;
        private System.Windows.Forms.ComboBox orientationList;
        private System.Windows.Forms.Label Orientation;
        private System.Windows.Forms.Button okBtn;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox propertyList;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox uomText;
        private System.Windows.Forms.ComboBox headerList;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox unitPlacementList;
        private System.Windows.Forms.Label label7;
        private System.Data.DataSet exampleSet;
        private System.Data.DataTable exampleData;
        private System.Windows.Forms.DataGridView exampleGrid;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button pickTemperatureRangeBtn;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.ComboBox phase1List;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button pickPressureRangeBtn;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button pickComposition1RangeBtn;
        private System.Windows.Forms.Label comp1Label;
        private System.Windows.Forms.ComboBox compBasisList;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.CheckBox transposed;
        private System.Windows.Forms.CheckBox insertPhaseInHeader;
        private System.Windows.Forms.ComboBox temperatureFormula;
        private System.Windows.Forms.ComboBox pressureFormula;
        private System.Windows.Forms.ComboBox composition1Formula;
        private System.Windows.Forms.ComboBox phase2List;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox composition2Formula;
        private System.Windows.Forms.Button pickComposition2RangeBtn;
        private System.Windows.Forms.Label comp2Label;
        private System.Windows.Forms.ComboBox derivativePhase;
        private System.Windows.Forms.Label Derivatives;
    }
}
