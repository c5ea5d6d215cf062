/*
 * Shows the XML settings stored in a registry value as a tree, lets the user edit that tree, and
 * writes it back to the registry. ActTreeView fills tvRegistry from a new RegistrySettings. A
 * right-click builds a context menu that depends on the tag at the start of the node text. Each
 * menu handler shows the edit panel through MostrarMant and sets tipoMant, and cmdGuardar_Click
 * applies the matching change to the selected node before OcultarMant restores the normal view.
 * Saving writes the tree to temp.xml under local application data, then loads that file into the
 * registry value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using SignoGateRegistryEditor;



namespace PasarelaSignoRegistryEditor
{
    public partial class FrmPrincipal : Form
    {
        /// <summary>
        /// The key path repeats the private one in RegistrySettings, so the two must be changed
        /// together.
        /// </summary>
        private const string SignoGateSettingsTimeStampName = "TimeStamp";
        private const string SignoGateRegistryKey = @"HKEY_CURRENT_USER\Software\QUAVIFEN\PasarelaSigno";
        private RegistrySettings registrySettings;
        /// <summary>
        /// Each member selects one branch of cmdGuardar_Click: Att from ModificarAtributo, Val from
        /// ModificarValor, Ava from msContext_AddValue, Mel from msContext_ModificarElemento, Aat
        /// from msContext_AddAtributo and Ael from msContext_AddElement.
        /// </summary>
        private enum ETipoMant { Att, Val, Ava, Mel, Aat, Ael };
        /// <summary>
        /// OcultarMant does not reset this field, so it keeps its last value. cmdGuardar_Click
        /// relies on the panel opening only through a handler that has just set it.
        /// </summary>
        private ETipoMant tipoMant;

        public FrmPrincipal()
        {
            InitializeComponent();
        }
        private void frmPrincipal_Load(object sender, EventArgs e)
        {
            ActTreeView();
        }

        /// <summary>
        /// Metodo que actualiza/refresca el arbol con los datos del registro
        /// </summary>
        private void ActTreeView()
        {
            try
            {
                // A fresh document is read on each refresh; the tree, not registrySettings, is what gets saved.
                registrySettings = new RegistrySettings();
                // With an empty or missing registry value there is no DocumentElement, so
                // RecorrerRama fails on a null node and the catch below shows the message and
                // closes the application.
                registrySettings.CargarArbol(tvRegistry);
                tvRegistry.ExpandAll();
                // CargarArbol adds exactly one root node, the document element, so index 0 is that
                // root.
                tvRegistry.SelectedNode = tvRegistry.Nodes[0];

            }
            catch
            {
                MessageBox.Show("No se puede obtener la Configuracion del registro.");
                Application.Exit();
            }

        }

        private void tvRegistry_AfterSelect(object sender, TreeViewEventArgs e)
        {

        }

        private void label1_Click(object sender, EventArgs e)
        {

        }

        private void cmdGenerarXML_Click(object sender, EventArgs e)
        {
            // This must be the same path ConvertTreeView2Xml writes to, since ActRegistryKey reads
            // the tree back from that file. The file is left in place as a copy, as the message
            // below tells the user.
            string filePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\temp.xml";
            RegistrySettings savedSettings = new RegistrySettings();
            savedSettings.ConvertTreeView2Xml(tvRegistry.Nodes);
            // The registry is written from the reloaded file rather than from the tree directly.
            // If the file does not parse, ActRegistryKey shows the error, returns 1 and the
            // registry value is left as it was.
            int iRes = savedSettings.ActRegistryKey(filePath);
            if (iRes == 0)
                MessageBox.Show("Se ha actualizado la clave del registro correctamente.\nSe ha creado un fichero xml con la copia de la clave de registro: " + filePath);

        }

        /// <summary>
        /// parece que es para marcar/seleccionar el nodo
        /// </summary>
        private void tvRegistry_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                Point pt_click = new Point(e.X, e.Y);
                // The node under the pointer is selected first because every menu handler acts on
                // SelectedNode, not on the clicked point.
                tvRegistry.SelectedNode = tvRegistry.GetNodeAt(pt_click);
                if (tvRegistry.SelectedNode == null)
                    return;
                // The items are rebuilt on every right-click, so each Click handler is attached to
                // a new item and handlers from earlier clicks do not stay on the menu.
                msContext.Items.Clear();
                // The node kind comes only from its text prefix. The attribute tag is tested
                // first, then the content tag, and any other node is treated as an element.
                if (tvRegistry.SelectedNode.Text.IndexOf(RegistrySettings.PropertyTag) >= 0)
                {
                    msContext.Items.Add("Modificar");
                    msContext.Items[0].Click += msContext_ModificarAttr;
                    msContext.Items.Add("Eliminar");
                    msContext.Items[1].Click += msContext_EliminarAttr;
                }
                else
                {
                    if (tvRegistry.SelectedNode.Text.IndexOf(RegistrySettings.ValueTag) >= 0)
                    {
                        msContext.Items.Add("Modificar");
                        msContext.Items[0].Click += msContext_ModificarValor;
                        msContext.Items.Add("Eliminar");
                        msContext.Items[1].Click += msContext_EliminarValor;
                    }
                    else
                    {

                        msContext.Items.Add("Modificar nombre");
                        // The indexes 0 to 4 must follow the order of the Add calls, because each
                        // handler is attached by position.
                        msContext.Items[0].Click += msContext_ModificarElemento;
                        msContext.Items.Add("Eliminar");
                        msContext.Items[1].Click += msContext_EliminarElmento;
                        msContext.Items.Add("Añadir atributo");
                        msContext.Items[2].Click += msContext_AddAtributo;
                        msContext.Items.Add("Añadir contenido");
                        msContext.Items[3].Click += msContext_AddValue;
                        msContext.Items.Add("Añadir nuevo elemento hijo");
                        msContext.Items[4].Click += msContext_AddElement;
                    }
                }

                msContext.Show(tvRegistry, pt_click);
            }
        }

        private void msContext_AddElement(object sender, EventArgs e)
        {
            MostrarMant();
            // MostrarMant shows both boxes; a new element needs only a name, so the value row is
            // hidden again.
            txtValor.Visible = false;
            lbValor.Visible = false;
            tipoMant = ETipoMant.Ael;
        }

        private void msContext_AddValue(object sender, EventArgs e)
        {
            bool hayValor = false;
            // Only direct children are checked. Once a content node exists, a second one is
            // refused and the user must modify the existing one.
            foreach (TreeNode tv in tvRegistry.SelectedNode.Nodes)
            {
                if (tv.Text.IndexOf(RegistrySettings.ValueTag) >= 0)
                {
                    hayValor = true;
                }
            }
            if (!hayValor)
            {
                MostrarMant();
                txtNombre.Visible = false;
                lbNombre.Visible = false;
                tipoMant = ETipoMant.Ava;
            }
            else
            {
                MessageBox.Show("El elemento ya tiene contenido, modifique el ya existente", "No se puede añadir contenido",
               MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        private void msContext_AddAtributo(object sender, EventArgs e)
        {

            MostrarMant();
            tipoMant = ETipoMant.Aat;
        }



        private void msContext_EliminarElmento(object sender, EventArgs e)
        {
            EliminarElemento();
        }

        private void msContext_ModificarElemento(object sender, EventArgs e)
        {
            MostrarMant();
            txtValor.Visible = false;
            lbValor.Visible = false;
            tipoMant = ETipoMant.Mel;
        }

        /// <summary>
        /// Elimina el elemento del registro
        /// </summary>
        private void msContext_EliminarValor(object sender, EventArgs e)
        {
            EliminarElemento();
        }
        private void msContext_EliminarAttr(object sender, EventArgs e)
        {
            EliminarElemento();
        }

        /// <summary>
        /// Elimina el elemento del registro
        /// </summary>
        private void EliminarElemento()
        {
            // For a content node built by RecorrerRama the Name is its element's name, while one
            // added through Ava has an empty Name. Remove takes the whole subtree with it.
            if (MessageBox.Show("¿Desea eliminar " + tvRegistry.SelectedNode.Name + " y todos los elementos que nacen de el?",
                "Eliminar elemento", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                tvRegistry.SelectedNode.Remove();
            }
        }

        private void msContext_ModificarValor(object sender, EventArgs e)
        {
            ModificarValor();
        }

        private void msContext_ModificarAttr(object sender, EventArgs e)
        {
            ModificarAtributo();
        }

        /// <summary>
        /// Muestra los controles de mantenimiento y bloquea el arbol
        /// </summary>
        private void MostrarMant()
        {
            lbValor.Visible = true;
            lbNombre.Visible = true;

            txtNombre.Visible = true;
            txtValor.Visible = true;

            cmdGuardar.Visible = true;
            cmdCancelar.Visible = true;

            cmdGenerarXML.Visible = false;
            cmdRefresh.Visible = false;

            // The panel rows sit below the buttons, at y 292 to 344, so the form grows from 358 to
            // 413 to show them; OcultarMant sets it back to 358.
            this.Height = 413;

            // Disabling the tree keeps SelectedNode fixed between the menu choice and Guardar or
            // Cancelar.
            tvRegistry.Enabled = false;
            btInit.Visible = false;
        }

        private void OcultarMant()
        {
            lbValor.Visible = false;
            lbNombre.Visible = false;

            txtNombre.Visible = false;
            // The boxes are cleared on close so the next add does not start with old text; the
            // modify handlers fill them again.
            txtNombre.Text = string.Empty;
            txtValor.Visible = false;
            txtValor.Text = string.Empty;

            cmdGuardar.Visible = false;
            cmdCancelar.Visible = false;

            cmdGenerarXML.Visible = true;
            cmdRefresh.Visible = true;
            this.Height = 358;

            tvRegistry.Enabled = true;
            btInit.Visible = true;
        }

        /// <summary>
        /// Muestra la opcion de modificar el atributo 
        /// </summary>
        private void ModificarAtributo()
        {
            MostrarMant();
            tipoMant = ETipoMant.Att;

            txtNombre.Text = tvRegistry.SelectedNode.Name;
            // The tag is stripped by length; for example, "ATRIBUTO: es" gives "es". The menu
            // offered this action only because the text contained the tag.
            txtValor.Text = tvRegistry.SelectedNode.Text.Substring(RegistrySettings.PropertyTag.Length);
        }

        /// <summary>
        /// Muestra la opcion de modificar el valor 
        /// </summary>
        private void ModificarValor()
        {
            MostrarMant();
            txtNombre.Visible = false;
            lbNombre.Visible = false;
            tipoMant = ETipoMant.Val;

            txtValor.Text = tvRegistry.SelectedNode.Text.Substring(RegistrySettings.ValueTag.Length);
        }

        /// <summary>
        /// boton de cancelar 
        /// </summary>
        private void cmdCancelar_Click(object sender, EventArgs e)
        {
            OcultarMant();
        }

        /// <summary>
        /// boton de guardar
        /// </summary>
        private void cmdGuardar_Click(object sender, EventArgs e)
        {
            // Att and Aat need both boxes filled, Mel and Ael need a name, and Ava needs a value,
            // while Val accepts an empty value and writes empty content. If a check fails, nothing
            // changes but the panel still closes.
            switch (tipoMant)
            {
                case ETipoMant.Att: //Modificar
                    if (!string.IsNullOrEmpty(txtNombre.Text) && !string.IsNullOrEmpty(txtValor.Text))
                    {
                        tvRegistry.SelectedNode.Name = txtNombre.Text;
                        tvRegistry.SelectedNode.Text = RegistrySettings.PropertyTag + txtValor.Text;
                    }
                    break;
                case ETipoMant.Val:
                    tvRegistry.SelectedNode.Text = RegistrySettings.ValueTag + txtValor.Text;
                    break;
                case ETipoMant.Aat: //Añadir
                    if (!string.IsNullOrEmpty(txtNombre.Text) && !string.IsNullOrEmpty(txtValor.Text))
                    {
                        // The attribute is inserted at index 0 because WriteXmlBranch writes
                        // children in order. XmlTextWriter accepts an attribute only directly
                        // after its element's start, so an attribute placed after content or a
                        // child element would make the save fail.
                        tvRegistry.SelectedNode.Nodes.Insert(0, txtNombre.Text, RegistrySettings.PropertyTag + txtValor.Text);
                    }
                    break;
                case ETipoMant.Mel:
                    if (!string.IsNullOrEmpty(txtNombre.Text))//que no este vacio el campo
                    {
                        tvRegistry.SelectedNode.Name = txtNombre.Text;
                        // Name is updated as well as Text, because WriteXmlBranch writes the
                        // element tag from Name while Text is only what the tree shows.
                        tvRegistry.SelectedNode.Text = txtNombre.Text;
                    }
                    break;
                case ETipoMant.Ava:
                    if (!string.IsNullOrEmpty(txtValor.Text))
                    {
                        // Content is appended after any existing children with an empty key, so
                        // its node Name is empty.
                        tvRegistry.SelectedNode.Nodes.Add(RegistrySettings.ValueTag + txtValor.Text);
                    }
                    break;
                case ETipoMant.Ael:
                    if (!string.IsNullOrEmpty(txtNombre.Text))
                    {
                        tvRegistry.SelectedNode.Nodes.Add(txtNombre.Text, txtNombre.Text);

                    }
                    break;
            }
            OcultarMant();
        }

        /// <summary>
        /// Boton de refrescar
        /// </summary>
        private void cmdRefresh_Click(object sender, EventArgs e)
        {
            // CargarArbol adds a root without clearing the tree, so without this a refresh would
            // leave the old root at index 0. Any unsaved edits are discarded here.
            tvRegistry.Nodes.Clear();
            ActTreeView();
        }
        /// <summary>
        /// Inicializa la marca de tiempo de la configuracion en el registro
        /// </summary>
        private void btInit_Click(object sender, EventArgs e)
        {
            // Registry.SetValue creates the key if it is absent and stores an empty string as the
            // value.
            Registry.SetValue(SignoGateRegistryKey, SignoGateSettingsTimeStampName, string.Empty);
        }
    }


}
