/*
 * Drives the registry editor's main form through reflection, reading its private controls and
 * invoking its private handlers, then checks the tree it shows and the XML it writes back to the
 * registry. Every test opens a Gateway before the Editor. A test that wants the first load to see
 * a changed or deleted registry value makes that change before creating the Editor; a change made
 * afterwards is picked up only through cmdRefresh. A timer answers the message boxes the form
 * raises and records their texts, so tests can assert on messages without anyone clicking.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using PasarelaSignoRegistryEditor;
using Xunit;

namespace PasarelaSigno.Tests
{
    public class EditorTests
    {
        /// <summary>
        /// The editor's form, shown on this thread, with its message boxes answered and recorded.
        /// </summary>
        private sealed class Editor : IDisposable
        {
            public readonly FrmPrincipal Form = new FrmPrincipal();
            public readonly List<string> Messages = new List<string>();
            /// <summary>
            /// Text of the button to press in each message box; when no button has this text, the
            /// box's first button is pressed instead.
            /// </summary>
            public string Answer = "Yes";
            /// <summary>
            /// This is the Windows Forms timer, so its Tick runs on this thread's message loop,
            /// including the loop a modal message box runs while it waits.
            /// </summary>
            private readonly Timer answering = new Timer { Interval = 50 };

            public Editor()
            {
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
                answering.Tick += AnswerMessageBoxes;
                // The timer starts before Form.Show, so message boxes raised while the form loads
                // are answered too, such as the missing-settings error.
                answering.Start();
                Form.Show();
            }

            public TreeView Tree
            {
                get { return Field<TreeView>("tvRegistry"); }
            }

            public bool PanelShown
            {
                get { return Field<Button>("cmdGuardar").Visible; }
            }

            public T Field<T>(string name)
            {
                // If no private instance field has that name, GetField returns null and this
                // throws NullReferenceException; a field of another type gives
                // InvalidCastException.
                return (T)typeof(FrmPrincipal).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Form);
            }

            public TreeNode Node(params string[] texts)
            {
                // Starts at the single root and, for each text, takes the first child whose Text
                // matches. Attribute nodes are therefore named by their shown text, such as
                // "ATRIBUTO: N0001". A missing name throws InvalidOperationException from First.
                TreeNode node = Tree.Nodes[0];
                foreach (string text in texts)
                    node = node.Nodes.Cast<TreeNode>().First(n => n.Text == text);
                return node;
            }

            /// <summary>
            /// Right-clicks the node and chooses the item of the menu that comes up.
            /// </summary>
            public void Menu(TreeNode node, string item)
            {
                node.EnsureVisible();
                // The point is two pixels inside the node's left edge at half its height, so the
                // simulated click falls on the node itself.
                Point centre = new Point(node.Bounds.Left + 2, node.Bounds.Top + node.Bounds.Height / 2);
                // Calls the private click handler directly with a right-button event instead of
                // sending real mouse input. The assertion after it checks that the handler
                // selected this node before a menu item is chosen.
                typeof(FrmPrincipal).GetMethod("tvRegistry_MouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(Form, new object[] { Tree, new MouseEventArgs(MouseButtons.Right, 1, centre.X, centre.Y, 0) });
                var menu = Field<ContextMenuStrip>("msContext");
                Assert.Same(node, Tree.SelectedNode);
                menu.Items.Cast<ToolStripItem>().First(i => i.Text == item).PerformClick();
                menu.Close();
            }

            /// <summary>
            /// Fills the edit panel and presses its Guardar.
            /// </summary>
            public void Save(string name, string content)
            {
                // The panel counts as shown while Guardar is visible. The checks before and after
                // confirm that the menu opened the panel and that saving closed it. A null
                // argument keeps whatever the menu item put in that box.
                Assert.True(PanelShown);
                if (name != null)
                    Field<TextBox>("txtNombre").Text = name;
                if (content != null)
                    Field<TextBox>("txtValor").Text = content;
                Field<Button>("cmdGuardar").PerformClick();
                Assert.False(PanelShown);
            }

            private void AnswerMessageBoxes(object sender, EventArgs e)
            {
                // Boxes are recognised by the type name MessageBoxForm and read through the
                // private field msgbox_text. Both are internals of the WinForms implementation,
                // not public API. ToList copies the matches so that clicking, which closes a box,
                // does not change OpenForms during the loop.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    Messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
                    Button button = box.Controls.OfType<Button>().FirstOrDefault(b => b.Text == Answer) ?? box.Controls.OfType<Button>().First();
                    button.PerformClick();
                }
            }

            public void Dispose()
            {
                answering.Dispose();
                Form.Dispose();
            }
        }

        [Fact]
        public void OpensTheSettingsValueAsATree()
        {
            using (new Gateway(false))
            using (var editor = new Editor())
            {
                // The tree has one root, named after the document element. Each element's
                // attribute nodes come before its child elements, which is why index 0 holds the
                // attributes below.
                Assert.Equal(1, editor.Tree.Nodes.Count);
                Assert.Equal("settings", editor.Tree.Nodes[0].Text);
                Assert.Equal("ATRIBUTO: urn:quavifen:signo:signogate", editor.Node().Nodes[0].Text);
                Assert.Equal("ATRIBUTO: N0001", editor.Node("config").Nodes[0].Text);
                Assert.Equal("CONTENIDO: 1", editor.Node("config", "meta", "release").Nodes[0].Text);
                Assert.Empty(editor.Messages);
            }
        }

        [Fact]
        public void CommentsInTheSettingsKeepTheElementsAroundThem()
        {
            using (var gateway = new Gateway(false))
            {
                // Comments are put into the stored value before the form loads: one as config's
                // first child and one right after meta. The test checks that they raise no message
                // and that the elements around them still load and save.
                Registry.SetValue(Gateway.Key, "Settings", gateway.ExampleSettings()
                    .Replace("<config id=\"N0001\">", "<config id=\"N0001\"><!-- oficina -->")
                    .Replace("</meta>", "</meta><!-- registro -->"));
                using (var editor = new Editor())
                {
                    Assert.Empty(editor.Messages);
                    Assert.Equal("CONTENIDO: 1", editor.Node("config", "meta", "release").Nodes[0].Text);

                    // cmdGenerarXML writes the tree back to the registry, so finding the level
                    // element in the stored Settings shows that elements alongside the comments
                    // were written out.
                    editor.Field<Button>("cmdGenerarXML").PerformClick();
                    Assert.Contains("<level>debug</level>", Gateway.Stored("Settings"));
                }
            }
        }

        [Fact]
        public void WithoutSettingsValueShowsAnErrorAndExits()
        {
            using (new Gateway(false))
            {
                // Deletes the value directly from the current user's hive, so the form finds no
                // settings when it loads. It reports the failure in a message box and stays
                // hidden.
                Registry.CurrentUser.OpenSubKey(@"Software\QUAVIFEN\PasarelaSigno", true).DeleteValue("Settings");
                using (var editor = new Editor())
                {
                    Assert.Contains("No se puede obtener la Configuracion del registro.", editor.Messages);
                    Assert.False(editor.Form.Visible);
                }
            }
        }

        [Fact]
        public void ContextMenuEditsTheTree()
        {
            using (new Gateway(false))
            using (var editor = new Editor())
            {
                // Modificar on an attribute node puts the attribute's name in txtNombre. After
                // saving, the node keeps that name as its Name and shows the new value in its
                // Text.
                editor.Menu(editor.Node("config", "ATRIBUTO: N0001"), "Modificar");
                Assert.Equal("id", editor.Field<TextBox>("txtNombre").Text);
                editor.Save(null, "N0009");
                Assert.Equal("id", editor.Node("config").Nodes[0].Name);
                Assert.Equal("ATRIBUTO: N0009", editor.Node("config").Nodes[0].Text);

                editor.Menu(editor.Node("config", "meta", "release", "CONTENIDO: 1"), "Modificar");
                editor.Save(null, "2");
                // Renaming release to version keeps its content node, so the value 2 saved just
                // before is found under the new name.
                editor.Menu(editor.Node("config", "meta", "release"), "Modificar nombre");
                editor.Save("version", null);
                Assert.Equal("CONTENIDO: 2", editor.Node("config", "meta", "version").Nodes[0].Text);

                // A new attribute becomes the element's first child, ahead of its existing child
                // elements.
                editor.Menu(editor.Node("config", "meta"), "Añadir atributo");
                editor.Save("origen", "pruebas");
                Assert.Equal("origen", editor.Node("config", "meta").Nodes[0].Name);
                Assert.Equal("ATRIBUTO: pruebas", editor.Node("config", "meta").Nodes[0].Text);

                editor.Menu(editor.Node("config", "connection", "proxy"), "Añadir contenido");
                editor.Save(null, "127.0.0.1:3128");
                Assert.Equal("CONTENIDO: 127.0.0.1:3128", editor.Node("config", "connection", "proxy").Nodes[0].Text);

                // A new child element is added as the last child and, with no content given, shows
                // only its name.
                editor.Menu(editor.Node("config", "services"), "Añadir nuevo elemento hijo");
                editor.Save("service", null);
                Assert.Equal("service", editor.Node("config", "services").LastNode.Text);

                editor.Menu(editor.Node("config", "log"), "Eliminar");
                Assert.DoesNotContain(editor.Node("config").Nodes.Cast<TreeNode>(), n => n.Text == "log");

                // Cancelar hides the panel without applying the rename.
                editor.Menu(editor.Node("config", "platonconfig"), "Modificar nombre");
                editor.Field<Button>("cmdCancelar").PerformClick();
                Assert.False(editor.PanelShown);
                Assert.Equal("platonconfig", editor.Node("config", "platonconfig").Text);
            }
        }

        [Fact]
        public void ContentIsNotAddedTwice()
        {
            using (new Gateway(false))
            using (var editor = new Editor())
            {
                // timeout already has a content node, so adding content is refused with a message,
                // no panel opens, and the child count stays 1.
                editor.Menu(editor.Node("config", "connection", "timeout"), "Añadir contenido");

                Assert.Contains("El elemento ya tiene contenido, modifique el ya existente", editor.Messages);
                Assert.False(editor.PanelShown);
                Assert.Equal(1, editor.Node("config", "connection", "timeout").Nodes.Count);
            }
        }

        [Fact]
        public void GuardarStoresTheTreeWhereTheLibraryReadsIt()
        {
            using (new Gateway(false))
            using (var editor = new Editor())
            {
                editor.Menu(editor.Node("config", "ATRIBUTO: N0001"), "Modificar");
                editor.Save(null, "N0009");
                editor.Field<Button>("cmdGenerarXML").PerformClick();

                Assert.Contains(editor.Messages, m => m.StartsWith("Se ha actualizado la clave del registro correctamente."));
                Assert.Contains("<config id=\"N0009\">", Gateway.Stored("Settings"));
                // Reading through Settings with the new id N0009 links the editor's output to the
                // library's reader: GetProxyId finds the LOCAL proxy only if the saved config
                // carries that id.
                Assert.Equal("IndicesLocalApplication", new Settings("N0009").GetProxyId("LOCAL"));
            }
        }

        [Fact]
        public void RefrescarReloadsTheTreeFromTheRegistry()
        {
            using (var gateway = new Gateway(false))
            using (var editor = new Editor())
            {
                // The stored value changes after the form has loaded. Only cmdRefresh brings
                // release 7 into the tree, and the single-root check shows the old tree was
                // replaced rather than added to.
                Registry.SetValue(Gateway.Key, "Settings", gateway.ExampleSettings().Replace("<release>1</release>", "<release>7</release>"));
                editor.Field<Button>("cmdRefresh").PerformClick();

                Assert.Equal(1, editor.Tree.Nodes.Count);
                Assert.Equal("CONTENIDO: 7", editor.Node("config", "meta", "release").Nodes[0].Text);
            }
        }

        [Fact]
        public void InicializarEmptiesTheTimeStamp()
        {
            using (new Gateway(false))
            using (var editor = new Editor())
            {
                // Inicializar must clear only TimeStamp; the stored Settings still holds the
                // example's release 1.
                editor.Field<Button>("btInit").PerformClick();

                Assert.Equal(string.Empty, Gateway.Stored("TimeStamp"));
                Assert.Contains("<release>1</release>", Gateway.Stored("Settings"));
            }
        }
    }
}
