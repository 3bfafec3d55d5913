namespace Dravobex.ContentCentral.CatalogManager.UserControls.NewModifyCatalog
{
    partial class ucCatalogCaptureJobEmail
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucCatalogCaptureJobEmail));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label20 = new System.Windows.Forms.Label();
            this.uxServerType = new System.Windows.Forms.ComboBox();
            this.uxCheckIntervalLabel = new System.Windows.Forms.Label();
            this.uxCheckInterval = new System.Windows.Forms.ComboBox();
            this.uxTestServerSettings = new System.Windows.Forms.Button();
            this.panelOAuth2ServerDetails = new System.Windows.Forms.Panel();
            this.label24 = new System.Windows.Forms.Label();
            this.uxOAuth2Provider = new System.Windows.Forms.ComboBox();
            this.panelOAuth2GmailServerDetails = new System.Windows.Forms.Panel();
            this.uxGmailDeleteEmailAfterCapture = new System.Windows.Forms.CheckBox();
            this.label29 = new System.Windows.Forms.Label();
            this.label31 = new System.Windows.Forms.Label();
            this.uxGmailClientId = new System.Windows.Forms.TextBox();
            this.label32 = new System.Windows.Forms.Label();
            this.uxGmailClientSecret = new System.Windows.Forms.TextBox();
            this.panelOAuth2AzureServerDetails = new System.Windows.Forms.Panel();
            this.uxAzureDeleteEmailAfterCapture = new System.Windows.Forms.CheckBox();
            this.label28 = new System.Windows.Forms.Label();
            this.uxAzureUsername = new System.Windows.Forms.TextBox();
            this.label25 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.uxAzureDirectoryId = new System.Windows.Forms.TextBox();
            this.label27 = new System.Windows.Forms.Label();
            this.uxAzureApplicationId = new System.Windows.Forms.TextBox();
            this.label26 = new System.Windows.Forms.Label();
            this.uxAzureClientSecret = new System.Windows.Forms.TextBox();
            this.panelLegacyServerDetails = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.uxServerHostname = new System.Windows.Forms.TextBox();
            this.uxServerUsername = new System.Windows.Forms.TextBox();
            this.uxServerPassword = new System.Windows.Forms.TextBox();
            this.uxServerPop3UseSpa = new System.Windows.Forms.CheckBox();
            this.uxServerPort = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.uxServerEncryption = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.uxBodyAdvancedButton = new System.Windows.Forms.Button();
            this.uxSubjectAdvancedButton = new System.Windows.Forms.Button();
            this.uxDateTimeAdvancedButton = new System.Windows.Forms.Button();
            this.uxCcNameAdvancedButton = new System.Windows.Forms.Button();
            this.uxCcAddressAdvancedButton = new System.Windows.Forms.Button();
            this.uxCcAdvancedButton = new System.Windows.Forms.Button();
            this.uxToNameAdvancedButton = new System.Windows.Forms.Button();
            this.uxToAddressAdvancedButton = new System.Windows.Forms.Button();
            this.uxToAdvancedButton = new System.Windows.Forms.Button();
            this.uxFromNameAdvancedButton = new System.Windows.Forms.Button();
            this.uxFromAddressAdvancedButton = new System.Windows.Forms.Button();
            this.uxFromAdvancedButton = new System.Windows.Forms.Button();
            this.label22 = new System.Windows.Forms.Label();
            this.uxContentType = new System.Windows.Forms.ComboBox();
            this.label21 = new System.Windows.Forms.Label();
            this.uxUniqueId = new System.Windows.Forms.ComboBox();
            this.label19 = new System.Windows.Forms.Label();
            this.uxBodyPreferredFormat = new System.Windows.Forms.ComboBox();
            this.label18 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.uxBody = new System.Windows.Forms.ComboBox();
            this.uxDateTime = new System.Windows.Forms.ComboBox();
            this.uxSubject = new System.Windows.Forms.ComboBox();
            this.uxCcName = new System.Windows.Forms.ComboBox();
            this.uxCcAddress = new System.Windows.Forms.ComboBox();
            this.uxCc = new System.Windows.Forms.ComboBox();
            this.uxToName = new System.Windows.Forms.ComboBox();
            this.uxToAddress = new System.Windows.Forms.ComboBox();
            this.uxTo = new System.Windows.Forms.ComboBox();
            this.uxFromName = new System.Windows.Forms.ComboBox();
            this.uxFromAddress = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.uxFrom = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.uxCaptureEmailMessage = new System.Windows.Forms.CheckBox();
            this.uxCaptureEmailMessageAndAttachments = new System.Windows.Forms.CheckBox();
            this.uxGmailUsername = new System.Windows.Forms.TextBox();
            this.label30 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.panelOAuth2ServerDetails.SuspendLayout();
            this.panelOAuth2GmailServerDetails.SuspendLayout();
            this.panelOAuth2AzureServerDetails.SuspendLayout();
            this.panelLegacyServerDetails.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxServerPort)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label20);
            this.groupBox1.Controls.Add(this.uxServerType);
            this.groupBox1.Controls.Add(this.uxTestServerSettings);
            this.groupBox1.Controls.Add(this.panelOAuth2ServerDetails);
            this.groupBox1.Controls.Add(this.panelLegacyServerDetails);
            this.groupBox1.Controls.Add(this.uxCheckIntervalLabel);
            this.groupBox1.Controls.Add(this.uxCheckInterval);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.Name = "label20";
            // 
            // uxServerType
            // 
            this.uxServerType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxServerType.FormattingEnabled = true;
            resources.ApplyResources(this.uxServerType, "uxServerType");
            this.uxServerType.Name = "uxServerType";
            this.uxServerType.SelectedIndexChanged += new System.EventHandler(this.uxServerType_SelectedIndexChanged);
            // 
            // uxCheckIntervalLabel
            // 
            resources.ApplyResources(this.uxCheckIntervalLabel, "uxCheckIntervalLabel");
            this.uxCheckIntervalLabel.Name = "uxCheckIntervalLabel";
            // 
            // uxCheckInterval
            // 
            this.uxCheckInterval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxCheckInterval.FormattingEnabled = true;
            resources.ApplyResources(this.uxCheckInterval, "uxCheckInterval");
            this.uxCheckInterval.Name = "uxCheckInterval";
            // 
            // uxTestServerSettings
            // 
            resources.ApplyResources(this.uxTestServerSettings, "uxTestServerSettings");
            this.uxTestServerSettings.BackColor = System.Drawing.Color.White;
            this.uxTestServerSettings.Name = "uxTestServerSettings";
            this.uxTestServerSettings.UseVisualStyleBackColor = false;
            this.uxTestServerSettings.Click += new System.EventHandler(this.uxTestServerSettings_Click);
            // 
            // panelOAuth2ServerDetails
            // 
            this.panelOAuth2ServerDetails.Controls.Add(this.label24);
            this.panelOAuth2ServerDetails.Controls.Add(this.uxOAuth2Provider);
            this.panelOAuth2ServerDetails.Controls.Add(this.panelOAuth2GmailServerDetails);
            this.panelOAuth2ServerDetails.Controls.Add(this.panelOAuth2AzureServerDetails);
            resources.ApplyResources(this.panelOAuth2ServerDetails, "panelOAuth2ServerDetails");
            this.panelOAuth2ServerDetails.Name = "panelOAuth2ServerDetails";
            // 
            // label24
            // 
            resources.ApplyResources(this.label24, "label24");
            this.label24.Name = "label24";
            // 
            // uxOAuth2Provider
            // 
            this.uxOAuth2Provider.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxOAuth2Provider.FormattingEnabled = true;
            resources.ApplyResources(this.uxOAuth2Provider, "uxOAuth2Provider");
            this.uxOAuth2Provider.Name = "uxOAuth2Provider";
            this.uxOAuth2Provider.SelectedIndexChanged += new System.EventHandler(this.uxOAuth2Provider_SelectedIndexChanged);
            // 
            // panelOAuth2GmailServerDetails
            // 
            this.panelOAuth2GmailServerDetails.Controls.Add(this.uxGmailUsername);
            this.panelOAuth2GmailServerDetails.Controls.Add(this.label30);
            this.panelOAuth2GmailServerDetails.Controls.Add(this.uxGmailDeleteEmailAfterCapture);
            this.panelOAuth2GmailServerDetails.Controls.Add(this.label29);
            this.panelOAuth2GmailServerDetails.Controls.Add(this.label31);
            this.panelOAuth2GmailServerDetails.Controls.Add(this.uxGmailClientId);
            this.panelOAuth2GmailServerDetails.Controls.Add(this.label32);
            this.panelOAuth2GmailServerDetails.Controls.Add(this.uxGmailClientSecret);
            resources.ApplyResources(this.panelOAuth2GmailServerDetails, "panelOAuth2GmailServerDetails");
            this.panelOAuth2GmailServerDetails.Name = "panelOAuth2GmailServerDetails";
            // 
            // uxGmailDeleteEmailAfterCapture
            // 
            resources.ApplyResources(this.uxGmailDeleteEmailAfterCapture, "uxGmailDeleteEmailAfterCapture");
            this.uxGmailDeleteEmailAfterCapture.Name = "uxGmailDeleteEmailAfterCapture";
            this.uxGmailDeleteEmailAfterCapture.UseVisualStyleBackColor = true;
            // 
            // label29
            // 
            resources.ApplyResources(this.label29, "label29");
            this.label29.Name = "label29";
            // 
            // label31
            // 
            resources.ApplyResources(this.label31, "label31");
            this.label31.Name = "label31";
            // 
            // uxGmailClientId
            // 
            this.uxGmailClientId.BackColor = System.Drawing.SystemColors.Window;
            this.uxGmailClientId.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxGmailClientId, "uxGmailClientId");
            this.uxGmailClientId.Name = "uxGmailClientId";
            // 
            // label32
            // 
            resources.ApplyResources(this.label32, "label32");
            this.label32.Name = "label32";
            // 
            // uxGmailClientSecret
            // 
            this.uxGmailClientSecret.BackColor = System.Drawing.SystemColors.Window;
            this.uxGmailClientSecret.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxGmailClientSecret, "uxGmailClientSecret");
            this.uxGmailClientSecret.Name = "uxGmailClientSecret";
            // 
            // panelOAuth2AzureServerDetails
            // 
            this.panelOAuth2AzureServerDetails.Controls.Add(this.uxAzureDeleteEmailAfterCapture);
            this.panelOAuth2AzureServerDetails.Controls.Add(this.label28);
            this.panelOAuth2AzureServerDetails.Controls.Add(this.uxAzureUsername);
            this.panelOAuth2AzureServerDetails.Controls.Add(this.label25);
            this.panelOAuth2AzureServerDetails.Controls.Add(this.label23);
            this.panelOAuth2AzureServerDetails.Controls.Add(this.uxAzureDirectoryId);
            this.panelOAuth2AzureServerDetails.Controls.Add(this.label27);
            this.panelOAuth2AzureServerDetails.Controls.Add(this.uxAzureApplicationId);
            this.panelOAuth2AzureServerDetails.Controls.Add(this.label26);
            this.panelOAuth2AzureServerDetails.Controls.Add(this.uxAzureClientSecret);
            resources.ApplyResources(this.panelOAuth2AzureServerDetails, "panelOAuth2AzureServerDetails");
            this.panelOAuth2AzureServerDetails.Name = "panelOAuth2AzureServerDetails";
            // 
            // uxAzureDeleteEmailAfterCapture
            // 
            resources.ApplyResources(this.uxAzureDeleteEmailAfterCapture, "uxAzureDeleteEmailAfterCapture");
            this.uxAzureDeleteEmailAfterCapture.Name = "uxAzureDeleteEmailAfterCapture";
            this.uxAzureDeleteEmailAfterCapture.UseVisualStyleBackColor = true;
            // 
            // label28
            // 
            resources.ApplyResources(this.label28, "label28");
            this.label28.Name = "label28";
            // 
            // uxAzureUsername
            // 
            this.uxAzureUsername.BackColor = System.Drawing.SystemColors.Window;
            this.uxAzureUsername.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxAzureUsername, "uxAzureUsername");
            this.uxAzureUsername.Name = "uxAzureUsername";
            // 
            // label25
            // 
            resources.ApplyResources(this.label25, "label25");
            this.label25.Name = "label25";
            // 
            // label23
            // 
            resources.ApplyResources(this.label23, "label23");
            this.label23.Name = "label23";
            // 
            // uxAzureDirectoryId
            // 
            this.uxAzureDirectoryId.BackColor = System.Drawing.SystemColors.Window;
            this.uxAzureDirectoryId.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxAzureDirectoryId, "uxAzureDirectoryId");
            this.uxAzureDirectoryId.Name = "uxAzureDirectoryId";
            // 
            // label27
            // 
            resources.ApplyResources(this.label27, "label27");
            this.label27.Name = "label27";
            // 
            // uxAzureApplicationId
            // 
            this.uxAzureApplicationId.BackColor = System.Drawing.SystemColors.Window;
            this.uxAzureApplicationId.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxAzureApplicationId, "uxAzureApplicationId");
            this.uxAzureApplicationId.Name = "uxAzureApplicationId";
            // 
            // label26
            // 
            resources.ApplyResources(this.label26, "label26");
            this.label26.Name = "label26";
            // 
            // uxAzureClientSecret
            // 
            this.uxAzureClientSecret.BackColor = System.Drawing.SystemColors.Window;
            this.uxAzureClientSecret.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxAzureClientSecret, "uxAzureClientSecret");
            this.uxAzureClientSecret.Name = "uxAzureClientSecret";
            // 
            // panelLegacyServerDetails
            // 
            this.panelLegacyServerDetails.Controls.Add(this.label3);
            this.panelLegacyServerDetails.Controls.Add(this.uxServerHostname);
            this.panelLegacyServerDetails.Controls.Add(this.uxServerUsername);
            this.panelLegacyServerDetails.Controls.Add(this.uxServerPassword);
            this.panelLegacyServerDetails.Controls.Add(this.uxServerPop3UseSpa);
            this.panelLegacyServerDetails.Controls.Add(this.uxServerPort);
            this.panelLegacyServerDetails.Controls.Add(this.label6);
            this.panelLegacyServerDetails.Controls.Add(this.uxServerEncryption);
            this.panelLegacyServerDetails.Controls.Add(this.label4);
            this.panelLegacyServerDetails.Controls.Add(this.label1);
            this.panelLegacyServerDetails.Controls.Add(this.label2);
            resources.ApplyResources(this.panelLegacyServerDetails, "panelLegacyServerDetails");
            this.panelLegacyServerDetails.Name = "panelLegacyServerDetails";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // uxServerHostname
            // 
            this.uxServerHostname.BackColor = System.Drawing.SystemColors.Window;
            this.uxServerHostname.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxServerHostname, "uxServerHostname");
            this.uxServerHostname.Name = "uxServerHostname";
            // 
            // uxServerUsername
            // 
            this.uxServerUsername.BackColor = System.Drawing.SystemColors.Window;
            this.uxServerUsername.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxServerUsername, "uxServerUsername");
            this.uxServerUsername.Name = "uxServerUsername";
            // 
            // uxServerPassword
            // 
            this.uxServerPassword.BackColor = System.Drawing.SystemColors.Window;
            this.uxServerPassword.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxServerPassword, "uxServerPassword");
            this.uxServerPassword.Name = "uxServerPassword";
            // 
            // uxServerPop3UseSpa
            // 
            resources.ApplyResources(this.uxServerPop3UseSpa, "uxServerPop3UseSpa");
            this.uxServerPop3UseSpa.Name = "uxServerPop3UseSpa";
            this.uxServerPop3UseSpa.UseVisualStyleBackColor = true;
            // 
            // uxServerPort
            // 
            this.uxServerPort.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxServerPort, "uxServerPort");
            this.uxServerPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.uxServerPort.Name = "uxServerPort";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // uxServerEncryption
            // 
            this.uxServerEncryption.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxServerEncryption.FormattingEnabled = true;
            resources.ApplyResources(this.uxServerEncryption, "uxServerEncryption");
            this.uxServerEncryption.Name = "uxServerEncryption";
            this.uxServerEncryption.SelectedIndexChanged += new System.EventHandler(this.uxServerEncryption_SelectedIndexChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.uxBodyAdvancedButton);
            this.groupBox2.Controls.Add(this.uxSubjectAdvancedButton);
            this.groupBox2.Controls.Add(this.uxDateTimeAdvancedButton);
            this.groupBox2.Controls.Add(this.uxCcNameAdvancedButton);
            this.groupBox2.Controls.Add(this.uxCcAddressAdvancedButton);
            this.groupBox2.Controls.Add(this.uxCcAdvancedButton);
            this.groupBox2.Controls.Add(this.uxToNameAdvancedButton);
            this.groupBox2.Controls.Add(this.uxToAddressAdvancedButton);
            this.groupBox2.Controls.Add(this.uxToAdvancedButton);
            this.groupBox2.Controls.Add(this.uxFromNameAdvancedButton);
            this.groupBox2.Controls.Add(this.uxFromAddressAdvancedButton);
            this.groupBox2.Controls.Add(this.uxFromAdvancedButton);
            this.groupBox2.Controls.Add(this.label22);
            this.groupBox2.Controls.Add(this.uxContentType);
            this.groupBox2.Controls.Add(this.label21);
            this.groupBox2.Controls.Add(this.uxUniqueId);
            this.groupBox2.Controls.Add(this.label19);
            this.groupBox2.Controls.Add(this.uxBodyPreferredFormat);
            this.groupBox2.Controls.Add(this.label18);
            this.groupBox2.Controls.Add(this.label17);
            this.groupBox2.Controls.Add(this.label16);
            this.groupBox2.Controls.Add(this.label15);
            this.groupBox2.Controls.Add(this.label14);
            this.groupBox2.Controls.Add(this.label13);
            this.groupBox2.Controls.Add(this.label12);
            this.groupBox2.Controls.Add(this.label11);
            this.groupBox2.Controls.Add(this.label10);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.uxBody);
            this.groupBox2.Controls.Add(this.uxDateTime);
            this.groupBox2.Controls.Add(this.uxSubject);
            this.groupBox2.Controls.Add(this.uxCcName);
            this.groupBox2.Controls.Add(this.uxCcAddress);
            this.groupBox2.Controls.Add(this.uxCc);
            this.groupBox2.Controls.Add(this.uxToName);
            this.groupBox2.Controls.Add(this.uxToAddress);
            this.groupBox2.Controls.Add(this.uxTo);
            this.groupBox2.Controls.Add(this.uxFromName);
            this.groupBox2.Controls.Add(this.uxFromAddress);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.uxFrom);
            this.groupBox2.Controls.Add(this.label5);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // uxBodyAdvancedButton
            // 
            resources.ApplyResources(this.uxBodyAdvancedButton, "uxBodyAdvancedButton");
            this.uxBodyAdvancedButton.Name = "uxBodyAdvancedButton";
            this.uxBodyAdvancedButton.UseVisualStyleBackColor = true;
            this.uxBodyAdvancedButton.Click += new System.EventHandler(this.uxFieldMappingAdvancedButton_Click);
            // 
            // uxSubjectAdvancedButton
            // 
            resources.ApplyResources(this.uxSubjectAdvancedButton, "uxSubjectAdvancedButton");
            this.uxSubjectAdvancedButton.Name = "uxSubjectAdvancedButton";
            this.uxSubjectAdvancedButton.UseVisualStyleBackColor = true;
            this.uxSubjectAdvancedButton.Click += new System.EventHandler(this.uxFieldMappingAdvancedButton_Click);
            // 
            // uxDateTimeAdvancedButton
            // 
            resources.ApplyResources(this.uxDateTimeAdvancedButton, "uxDateTimeAdvancedButton");
            this.uxDateTimeAdvancedButton.Name = "uxDateTimeAdvancedButton";
            this.uxDateTimeAdvancedButton.UseVisualStyleBackColor = true;
            this.uxDateTimeAdvancedButton.Click += new System.EventHandler(this.uxFieldMappingAdvancedButton_Click);
            // 
            // uxCcNameAdvancedButton
            // 
            resources.ApplyResources(this.uxCcNameAdvancedButton, "uxCcNameAdvancedButton");
            this.uxCcNameAdvancedButton.Name = "uxCcNameAdvancedButton";
            this.uxCcNameAdvancedButton.UseVisualStyleBackColor = true;
            this.uxCcNameAdvancedButton.Click += new System.EventHandler(this.uxFieldMappingAdvancedButton_Click);
            // 
            // uxCcAddressAdvancedButton
            // 
            resources.ApplyResources(this.uxCcAddressAdvancedButton, "uxCcAddressAdvancedButton");
            this.uxCcAddressAdvancedButton.Name = "uxCcAddressAdvancedButton";
            this.uxCcAddressAdvancedButton.UseVisualStyleBackColor = true;
            this.uxCcAddressAdvancedButton.Click += new System.EventHandler(this.uxFieldMappingAdvancedButton_Click);
            // 
            // uxCcAdvancedButton
            // 
            resources.ApplyResources(this.uxCcAdvancedButton, "uxCcAdvancedButton");
            this.uxCcAdvancedButton.Name = "uxCcAdvancedButton";
            this.uxCcAdvancedButton.UseVisualStyleBackColor = true;
            this.uxCcAdvancedButton.Click += new System.EventHandler(this.uxFieldMappingAdvancedButton_Click);
            // 
            // uxToNameAdvancedButton
            // 
            resources.ApplyResources(this.uxToNameAdvancedButton, "uxToNameAdvancedButton");
            this.uxToNameAdvancedButton.Name = "uxToNameAdvancedButton";
            this.uxToNameAdvancedButton.UseVisualStyleBackColor = true;
            this.uxToNameAdvancedButton.Click += new System.EventHandler(this.uxFieldMappingAdvancedButton_Click);
            // 
            // uxToAddressAdvancedButton
            // 
            resources.ApplyResources(this.uxToAddressAdvancedButton, "uxToAddressAdvancedButton");
            this.uxToAddressAdvancedButton.Name = "uxToAddressAdvancedButton";
            this.uxToAddressAdvancedButton.UseVisualStyleBackColor = true;
            this.uxToAddressAdvancedButton.Click += new System.EventHandler(this.uxFieldMappingAdvancedButton_Click);
            // 
            // uxToAdvancedButton
            // 
            resources.ApplyResources(this.uxToAdvancedButton, "uxToAdvancedButton");
            this.uxToAdvancedButton.Name = "uxToAdvancedButton";
            this.uxToAdvancedButton.UseVisualStyleBackColor = true;
            this.uxToAdvancedButton.Click += new System.EventHandler(this.uxFieldMappingAdvancedButton_Click);
            // 
            // uxFromNameAdvancedButton
            // 
            resources.ApplyResources(this.uxFromNameAdvancedButton, "uxFromNameAdvancedButton");
            this.uxFromNameAdvancedButton.Name = "uxFromNameAdvancedButton";
            this.uxFromNameAdvancedButton.UseVisualStyleBackColor = true;
            this.uxFromNameAdvancedButton.Click += new System.EventHandler(this.uxFieldMappingAdvancedButton_Click);
            // 
            // uxFromAddressAdvancedButton
            // 
            resources.ApplyResources(this.uxFromAddressAdvancedButton, "uxFromAddressAdvancedButton");
            this.uxFromAddressAdvancedButton.Name = "uxFromAddressAdvancedButton";
            this.uxFromAddressAdvancedButton.UseVisualStyleBackColor = true;
            this.uxFromAddressAdvancedButton.Click += new System.EventHandler(this.uxFieldMappingAdvancedButton_Click);
            // 
            // uxFromAdvancedButton
            // 
            resources.ApplyResources(this.uxFromAdvancedButton, "uxFromAdvancedButton");
            this.uxFromAdvancedButton.Name = "uxFromAdvancedButton";
            this.uxFromAdvancedButton.UseVisualStyleBackColor = true;
            this.uxFromAdvancedButton.Click += new System.EventHandler(this.uxFieldMappingAdvancedButton_Click);
            // 
            // label22
            // 
            resources.ApplyResources(this.label22, "label22");
            this.label22.Name = "label22";
            // 
            // uxContentType
            // 
            this.uxContentType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxContentType.FormattingEnabled = true;
            resources.ApplyResources(this.uxContentType, "uxContentType");
            this.uxContentType.Name = "uxContentType";
            // 
            // label21
            // 
            resources.ApplyResources(this.label21, "label21");
            this.label21.Name = "label21";
            // 
            // uxUniqueId
            // 
            this.uxUniqueId.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxUniqueId.FormattingEnabled = true;
            resources.ApplyResources(this.uxUniqueId, "uxUniqueId");
            this.uxUniqueId.Name = "uxUniqueId";
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.Name = "label19";
            // 
            // uxBodyPreferredFormat
            // 
            this.uxBodyPreferredFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxBodyPreferredFormat.FormattingEnabled = true;
            resources.ApplyResources(this.uxBodyPreferredFormat, "uxBodyPreferredFormat");
            this.uxBodyPreferredFormat.Name = "uxBodyPreferredFormat";
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // uxBody
            // 
            this.uxBody.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxBody.FormattingEnabled = true;
            resources.ApplyResources(this.uxBody, "uxBody");
            this.uxBody.Name = "uxBody";
            // 
            // uxDateTime
            // 
            this.uxDateTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxDateTime.FormattingEnabled = true;
            resources.ApplyResources(this.uxDateTime, "uxDateTime");
            this.uxDateTime.Name = "uxDateTime";
            // 
            // uxSubject
            // 
            this.uxSubject.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxSubject.FormattingEnabled = true;
            resources.ApplyResources(this.uxSubject, "uxSubject");
            this.uxSubject.Name = "uxSubject";
            // 
            // uxCcName
            // 
            this.uxCcName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxCcName.FormattingEnabled = true;
            resources.ApplyResources(this.uxCcName, "uxCcName");
            this.uxCcName.Name = "uxCcName";
            // 
            // uxCcAddress
            // 
            this.uxCcAddress.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxCcAddress.FormattingEnabled = true;
            resources.ApplyResources(this.uxCcAddress, "uxCcAddress");
            this.uxCcAddress.Name = "uxCcAddress";
            // 
            // uxCc
            // 
            this.uxCc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxCc.FormattingEnabled = true;
            resources.ApplyResources(this.uxCc, "uxCc");
            this.uxCc.Name = "uxCc";
            // 
            // uxToName
            // 
            this.uxToName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxToName.FormattingEnabled = true;
            resources.ApplyResources(this.uxToName, "uxToName");
            this.uxToName.Name = "uxToName";
            // 
            // uxToAddress
            // 
            this.uxToAddress.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxToAddress.FormattingEnabled = true;
            resources.ApplyResources(this.uxToAddress, "uxToAddress");
            this.uxToAddress.Name = "uxToAddress";
            // 
            // uxTo
            // 
            this.uxTo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxTo.FormattingEnabled = true;
            resources.ApplyResources(this.uxTo, "uxTo");
            this.uxTo.Name = "uxTo";
            // 
            // uxFromName
            // 
            this.uxFromName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxFromName.FormattingEnabled = true;
            resources.ApplyResources(this.uxFromName, "uxFromName");
            this.uxFromName.Name = "uxFromName";
            // 
            // uxFromAddress
            // 
            this.uxFromAddress.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxFromAddress.FormattingEnabled = true;
            resources.ApplyResources(this.uxFromAddress, "uxFromAddress");
            this.uxFromAddress.Name = "uxFromAddress";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // uxFrom
            // 
            this.uxFrom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxFrom.FormattingEnabled = true;
            resources.ApplyResources(this.uxFrom, "uxFrom");
            this.uxFrom.Name = "uxFrom";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // uxCaptureEmailMessage
            // 
            resources.ApplyResources(this.uxCaptureEmailMessage, "uxCaptureEmailMessage");
            this.uxCaptureEmailMessage.Name = "uxCaptureEmailMessage";
            this.uxCaptureEmailMessage.UseVisualStyleBackColor = true;
            this.uxCaptureEmailMessage.CheckedChanged += new System.EventHandler(this.uxCaptureEmailMessage_CheckedChanged);
            // 
            // uxCaptureEmailMessageAndAttachments
            // 
            resources.ApplyResources(this.uxCaptureEmailMessageAndAttachments, "uxCaptureEmailMessageAndAttachments");
            this.uxCaptureEmailMessageAndAttachments.Name = "uxCaptureEmailMessageAndAttachments";
            this.uxCaptureEmailMessageAndAttachments.UseVisualStyleBackColor = true;
            this.uxCaptureEmailMessageAndAttachments.CheckedChanged += new System.EventHandler(this.uxCaptureEmailMessageAndAttachments_CheckedChanged);
            // 
            // uxGmailUsername
            // 
            this.uxGmailUsername.BackColor = System.Drawing.SystemColors.Window;
            this.uxGmailUsername.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.uxGmailUsername, "uxGmailUsername");
            this.uxGmailUsername.Name = "uxGmailUsername";
            // 
            // label30
            // 
            resources.ApplyResources(this.label30, "label30");
            this.label30.Name = "label30";
            // 
            // ucCatalogCaptureJobEmail
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxCaptureEmailMessageAndAttachments);
            this.Controls.Add(this.uxCaptureEmailMessage);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "ucCatalogCaptureJobEmail";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panelOAuth2ServerDetails.ResumeLayout(false);
            this.panelOAuth2ServerDetails.PerformLayout();
            this.panelOAuth2GmailServerDetails.ResumeLayout(false);
            this.panelOAuth2GmailServerDetails.PerformLayout();
            this.panelOAuth2AzureServerDetails.ResumeLayout(false);
            this.panelOAuth2AzureServerDetails.PerformLayout();
            this.panelLegacyServerDetails.ResumeLayout(false);
            this.panelLegacyServerDetails.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxServerPort)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox uxServerPassword;
        private System.Windows.Forms.TextBox uxServerUsername;
        private System.Windows.Forms.TextBox uxServerHostname;
        private System.Windows.Forms.NumericUpDown uxServerPort;
        private System.Windows.Forms.ComboBox uxServerEncryption;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox uxServerPop3UseSpa;
        private System.Windows.Forms.Button uxTestServerSettings;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox uxFrom;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox uxBody;
        private System.Windows.Forms.ComboBox uxDateTime;
        private System.Windows.Forms.ComboBox uxSubject;
        private System.Windows.Forms.ComboBox uxCcName;
        private System.Windows.Forms.ComboBox uxCcAddress;
        private System.Windows.Forms.ComboBox uxCc;
        private System.Windows.Forms.ComboBox uxToName;
        private System.Windows.Forms.ComboBox uxToAddress;
        private System.Windows.Forms.ComboBox uxTo;
        private System.Windows.Forms.ComboBox uxFromName;
        private System.Windows.Forms.ComboBox uxFromAddress;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.ComboBox uxBodyPreferredFormat;
        private System.Windows.Forms.CheckBox uxCaptureEmailMessage;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.ComboBox uxServerType;
        private System.Windows.Forms.Label uxCheckIntervalLabel;
        private System.Windows.Forms.ComboBox uxCheckInterval;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.ComboBox uxUniqueId;
        private System.Windows.Forms.CheckBox uxCaptureEmailMessageAndAttachments;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.ComboBox uxContentType;
        private System.Windows.Forms.Button uxFromAdvancedButton;
        private System.Windows.Forms.Button uxBodyAdvancedButton;
        private System.Windows.Forms.Button uxSubjectAdvancedButton;
        private System.Windows.Forms.Button uxDateTimeAdvancedButton;
        private System.Windows.Forms.Button uxCcNameAdvancedButton;
        private System.Windows.Forms.Button uxCcAddressAdvancedButton;
        private System.Windows.Forms.Button uxCcAdvancedButton;
        private System.Windows.Forms.Button uxToNameAdvancedButton;
        private System.Windows.Forms.Button uxToAddressAdvancedButton;
        private System.Windows.Forms.Button uxToAdvancedButton;
        private System.Windows.Forms.Button uxFromNameAdvancedButton;
        private System.Windows.Forms.Button uxFromAddressAdvancedButton;
        private System.Windows.Forms.Panel panelLegacyServerDetails;
        private System.Windows.Forms.Panel panelOAuth2ServerDetails;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.ComboBox uxOAuth2Provider;
        private System.Windows.Forms.Panel panelOAuth2AzureServerDetails;
        private System.Windows.Forms.CheckBox uxAzureDeleteEmailAfterCapture;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.TextBox uxAzureUsername;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.TextBox uxAzureDirectoryId;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.TextBox uxAzureApplicationId;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.TextBox uxAzureClientSecret;
        private System.Windows.Forms.Panel panelOAuth2GmailServerDetails;
        private System.Windows.Forms.CheckBox uxGmailDeleteEmailAfterCapture;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.TextBox uxGmailClientId;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.TextBox uxGmailClientSecret;
        private System.Windows.Forms.TextBox uxGmailUsername;
        private System.Windows.Forms.Label label30;
    }
}
