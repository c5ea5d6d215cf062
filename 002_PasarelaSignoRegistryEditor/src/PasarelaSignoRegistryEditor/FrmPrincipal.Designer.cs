namespace PasarelaSignoRegistryEditor
{
    partial class FrmPrincipal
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
            this.tvRegistry = new System.Windows.Forms.TreeView();
            this.cmdGenerarXML = new System.Windows.Forms.Button();
            this.msContext = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmdCancelar = new System.Windows.Forms.Button();
            this.txtNombre = new System.Windows.Forms.TextBox();
            this.lbNombre = new System.Windows.Forms.Label();
            this.txtValor = new System.Windows.Forms.TextBox();
            this.lbValor = new System.Windows.Forms.Label();
            this.cmdGuardar = new System.Windows.Forms.Button();
            this.cmdRefresh = new System.Windows.Forms.Button();
            this.btInit = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tvRegistry
            // 
            this.tvRegistry.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tvRegistry.Location = new System.Drawing.Point(12, 12);
            this.tvRegistry.Name = "tvRegistry";
            this.tvRegistry.Size = new System.Drawing.Size(443, 273);
            this.tvRegistry.TabIndex = 0;
            this.tvRegistry.MouseClick += new System.Windows.Forms.MouseEventHandler(this.tvRegistry_MouseClick);
            this.tvRegistry.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvRegistry_AfterSelect);
            // 
            // cmdGenerarXML
            // 
            this.cmdGenerarXML.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdGenerarXML.Location = new System.Drawing.Point(380, 289);
            this.cmdGenerarXML.Name = "cmdGenerarXML";
            this.cmdGenerarXML.Size = new System.Drawing.Size(75, 23);
            this.cmdGenerarXML.TabIndex = 5;
            this.cmdGenerarXML.Text = "Guardar";
            this.cmdGenerarXML.UseVisualStyleBackColor = true;
            this.cmdGenerarXML.Click += new System.EventHandler(this.cmdGenerarXML_Click);
            // 
            // msContext
            // 
            this.msContext.Name = "msContext";
            this.msContext.Size = new System.Drawing.Size(61, 4);
            // 
            // cmdCancelar
            // 
            this.cmdCancelar.Location = new System.Drawing.Point(380, 344);
            this.cmdCancelar.Name = "cmdCancelar";
            this.cmdCancelar.Size = new System.Drawing.Size(75, 23);
            this.cmdCancelar.TabIndex = 8;
            this.cmdCancelar.Text = "Cancelar";
            this.cmdCancelar.UseVisualStyleBackColor = true;
            this.cmdCancelar.Visible = false;
            this.cmdCancelar.Click += new System.EventHandler(this.cmdCancelar_Click);
            // 
            // txtNombre
            // 
            this.txtNombre.Location = new System.Drawing.Point(78, 292);
            this.txtNombre.Name = "txtNombre";
            this.txtNombre.Size = new System.Drawing.Size(129, 20);
            this.txtNombre.TabIndex = 9;
            this.txtNombre.Visible = false;
            // 
            // lbNombre
            // 
            this.lbNombre.AutoSize = true;
            this.lbNombre.Location = new System.Drawing.Point(18, 295);
            this.lbNombre.Name = "lbNombre";
            this.lbNombre.Size = new System.Drawing.Size(44, 13);
            this.lbNombre.TabIndex = 10;
            this.lbNombre.Text = "Nombre";
            this.lbNombre.Visible = false;
            // 
            // txtValor
            // 
            this.txtValor.Location = new System.Drawing.Point(78, 318);
            this.txtValor.Name = "txtValor";
            this.txtValor.Size = new System.Drawing.Size(296, 20);
            this.txtValor.TabIndex = 11;
            this.txtValor.Visible = false;
            // 
            // lbValor
            // 
            this.lbValor.AutoSize = true;
            this.lbValor.Location = new System.Drawing.Point(18, 321);
            this.lbValor.Name = "lbValor";
            this.lbValor.Size = new System.Drawing.Size(55, 13);
            this.lbValor.TabIndex = 12;
            this.lbValor.Text = "Contenido";
            this.lbValor.Visible = false;
            // 
            // cmdGuardar
            // 
            this.cmdGuardar.Location = new System.Drawing.Point(303, 344);
            this.cmdGuardar.Name = "cmdGuardar";
            this.cmdGuardar.Size = new System.Drawing.Size(75, 23);
            this.cmdGuardar.TabIndex = 13;
            this.cmdGuardar.Text = "Guardar";
            this.cmdGuardar.UseVisualStyleBackColor = true;
            this.cmdGuardar.Visible = false;
            this.cmdGuardar.Click += new System.EventHandler(this.cmdGuardar_Click);
            // 
            // cmdRefresh
            // 
            this.cmdRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdRefresh.Location = new System.Drawing.Point(299, 289);
            this.cmdRefresh.Name = "cmdRefresh";
            this.cmdRefresh.Size = new System.Drawing.Size(75, 23);
            this.cmdRefresh.TabIndex = 14;
            this.cmdRefresh.Text = "Refrescar";
            this.cmdRefresh.UseVisualStyleBackColor = true;
            this.cmdRefresh.Click += new System.EventHandler(this.cmdRefresh_Click);
            // 
            // btInit
            // 
            this.btInit.Location = new System.Drawing.Point(218, 289);
            this.btInit.Name = "btInit";
            this.btInit.Size = new System.Drawing.Size(75, 23);
            this.btInit.TabIndex = 15;
            this.btInit.Text = "Inicializar";
            this.btInit.UseVisualStyleBackColor = true;
            this.btInit.Click += new System.EventHandler(this.btInit_Click);
            // 
            // FrmPrincipal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(467, 324);
            this.Controls.Add(this.btInit);
            this.Controls.Add(this.lbValor);
            this.Controls.Add(this.txtNombre);
            this.Controls.Add(this.cmdGuardar);
            this.Controls.Add(this.cmdGenerarXML);
            this.Controls.Add(this.txtValor);
            this.Controls.Add(this.cmdRefresh);
            this.Controls.Add(this.lbNombre);
            this.Controls.Add(this.tvRegistry);
            this.Controls.Add(this.cmdCancelar);
            this.Name = "FrmPrincipal";
            this.Text = "SignoGate - Editor del registro";
            this.Load += new System.EventHandler(this.frmPrincipal_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TreeView tvRegistry;
        private System.Windows.Forms.Button cmdGenerarXML;
        private System.Windows.Forms.ContextMenuStrip msContext;
        private System.Windows.Forms.Button cmdCancelar;
        private System.Windows.Forms.TextBox txtNombre;
        private System.Windows.Forms.Label lbNombre;
        private System.Windows.Forms.TextBox txtValor;
        private System.Windows.Forms.Label lbValor;
        private System.Windows.Forms.Button cmdGuardar;
        private System.Windows.Forms.Button cmdRefresh;
        private System.Windows.Forms.Button btInit;
    }
}
