using System;
using System.Text;
using System.Xml;
using Microsoft.Win32;
using System.Windows.Forms;
using System.IO;

namespace SignoGateRegistryEditor
{
    /// <summary>
    /// Settings document kept as one XML string in the current user's registry; it is turned into
    /// tree nodes for editing and rebuilt from them through a temporary file.
    /// </summary>
    class RegistrySettings : XmlDocument
    {
        #region ***** Constants *****

        // Editor Registry SignoGate path.
        private const string SignoGateRegistryKey = @"HKEY_CURRENT_USER\Software\QUAVIFEN\PasarelaSigno";

        // Registry Default encoding.
        public const string DefaultEncoding = "ISO-8859-1";

        #endregion ------ Constants ------

        #region ***** Regsitry Node TAGs *****
        // <summary>Tag used to identify values in the registry editor tree.</summary>
        public static string ValueTag = "CONTENIDO: ";
        /// <summary>
        /// Text prefixes that classify tree nodes: text containing PropertyTag is saved as an
        /// attribute, text containing ValueTag as element content, anything else as an element
        /// named by the node's Name. Changing them reclassifies nodes both on save and in the
        /// context menu.
        /// </summary>
        public static string PropertyTag = "ATRIBUTO: ";
        #endregion --- Registry Node TAGs ---

        #region ********* Registry Settings Keys *******
        // <summary>Registry value name where the settings are stored as an XmlDocument.</summary>
        private const string SignoGateSettingsRegistryValueName = "Settings";
        #endregion --- Registry Settings Keys ---

        #region ***** Registry Traverse/Read Methods *****
        public RegistrySettings()
        {
            try
            {
                // GetValue returns null when the key is missing and string.Empty when only the
                // value is missing; null makes the StringReader constructor throw, which ends in
                // the error box with an empty document.
                string strRegistryContent = (string)Registry.GetValue(SignoGateRegistryKey,
                    SignoGateSettingsRegistryValueName, string.Empty);

                StringReader strreader = new StringReader(strRegistryContent);

                if (!string.IsNullOrEmpty(strRegistryContent))
                {
                    try
                    {
                        
                        Load(strreader);
                    }
                    finally
                    {
                        strreader.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown, not rethrown, so construction always completes, possibly with
                // no DocumentElement.
                MessageBox.Show(ex.Message, "SignoGate - Error del editor", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>Reads the given xml file and stores its content in the registry settings value.</summary>
        public int ActRegistryKey(string filePath)
        {
            try
            {
                XmlDocument savedDocument = new XmlDocument();
                // Parsing first means a malformed file throws before SetValue, leaving the
                // registry value as it was.
                savedDocument.Load(filePath);

                Registry.SetValue(SignoGateRegistryKey, SignoGateSettingsRegistryValueName, savedDocument.InnerXml);

                return 0;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                // 0 means stored, 1 means failed; the caller confirms to the user only on 0.
                return 1;
            }
        }

        /// <summary>
        /// Metodo recursivo para recorrer un XML
        /// </summary>
        /// <param name="xpnPadre"></param>
        /// <param name="xpnActual"></param>
        /// <param name="tvnode"></param>
        /// <param name="sPath"></param>
        /// <returns></returns>
        private int RecorrerRama(XmlNode xpnPadre, XmlNode xpnActual, ref TreeNode tvnode, string sPath)
        {
            // Turns xpnActual and each following sibling element into a tree node under tvnode. A
            // Text first child gives one content node; otherwise the child elements are read by
            // recursing over the first of them, past any comment or CDATA before it.
            do
            {
                TreeNode tvn = new TreeNode
                {
                    Name = xpnActual.Name,
                    Text = xpnActual.Name
                };

                if (xpnActual.Attributes.Count > 0)
                {
                    // Attribute nodes are added before content and child elements, an order the
                    // writer relies on.
                    foreach (XmlAttribute a in xpnActual.Attributes)
                    {
                        tvn.Nodes.Add(a.Name, PropertyTag + a.InnerText);
                    }
                }

                if (xpnActual.HasChildNodes)
                {
                    if (xpnActual.FirstChild.NodeType == XmlNodeType.Text)
                    {
                        // InnerText joins all descendant text, so <a>x<b/>y</a> gives one content
                        // node "xy" and b is not read.
                        tvn.Nodes.Add(xpnActual.Name, ValueTag + xpnActual.InnerText);
                    }
                }

                // si no existe esta rama, la cuelgo del padre
                if (tvnode == null)
                {
                    // Only the outermost call passes null; the first node becomes the root
                    // returned through ref, and later siblings at that level hang under it.
                    tvnode = tvn;
                }
                else
                {
                    // cuelgo el nodo actual del padre
                    tvnode.Nodes.Add(tvn);
                }

                if (xpnActual.HasChildNodes)
                {
                    //recursiva por cada hijo(que lo tenga) de xpnActual
                    XmlNode xhn = xpnActual.SelectSingleNode("*");
                    if (xhn != null && xpnActual.FirstChild.NodeType != XmlNodeType.Text)
                    {
                        RecorrerRama(xpnActual, xhn, ref tvn, tvn.Name + "/");
                    }
                }
                // next element (siguiente hijo)
                xpnActual = xpnActual.SelectSingleNode("following-sibling::*");
            } while (xpnActual != null);

            return 0;
        }

        /// <summary>
        /// Metodo que carga los valores del registro en el tree view
        /// </summary>
        /// <param name="tvNodes">control donde se muestra el arbol</param>
        /// <returns></returns>
        public int CargarArbol(TreeView tvNodes)
        {
            TreeNode tvnode = null;

            // recursiva de primer elemento
            RecorrerRama(null, DocumentElement, ref tvnode, "//");

            tvNodes.Nodes.Add(tvnode);
            return 0;
        }
        #endregion --- Registry Traverse/Read Methods ---

        #region ***** Registry Edit/Write Methods *****
        private XmlTextWriter xmltw;

        /// <summary>
        /// Metodo que genera un XML a partir del arbol de la interface
        /// </summary>
        /// <param name="tnActual"></param>
        public void ConvertTreeView2Xml(TreeNodeCollection tnActual)
        {
            Encoding encoding = null;
            // Must match the path cmdGenerarXML_Click in FrmPrincipal reads back.
            string filePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\temp.xml";

            try
            {
                // instanciamos la clase
                xmltw = new XmlTextWriter(filePath, encoding);

                // El documento comenzará con la declaración XML. 
                //En este punto no se ha escrito nada más en el flujo de salida.
                //WriteState regresa a WriteState.Prolog.
                xmltw.WriteStartDocument();

                // After loading, the tree has one top-level node, which becomes the single root
                // element.
                foreach (TreeNode tn in tnActual)
                {
                    WriteXmlBranch(tn);
                }

                // Cierra cualquier elemento o atributo abierto aún y
                //regresa WriteState a WriteState.Start.
                xmltw.WriteEndDocument();
                // The file must be flushed and closed here because the caller reads it right
                // after.
                xmltw.Flush();  // write xml to file
                xmltw.Close();
            }
            catch (Exception ex)
            {
                try
                {
                    xmltw.Close();
                }
                catch (Exception)
                {
                }
                // Nothing is returned or rethrown, so the caller goes on to read whatever file is
                // present.
                MessageBox.Show(ex.Message, "Error al generar el XML");
            }
        }

        // <summary>Traverses tree view recursively generating settings xml.</summary>
        private void WriteXmlBranch(TreeNode treeNode)
        {
            // Si es un atributo se escribe asi en el XML
            if (treeNode.Text.IndexOf(PropertyTag) >= 0)
            {
                xmltw.WriteStartAttribute(treeNode.Name);
                // Strips the 10-character prefix: "ATRIBUTO: 5" writes 5.
                xmltw.WriteString(treeNode.Text.Substring(PropertyTag.Length));
                xmltw.WriteEndAttribute();
                return;
            }

            // Si es valor se escribe asi en el XML
            if (treeNode.Text.IndexOf(ValueTag) >= 0)
            {
                // The 11-character ValueTag prefix is removed; WriteString escapes markup
                // characters in the rest.
                xmltw.WriteString(treeNode.Text.Substring(ValueTag.Length));
                return;
            }

            // Si no es ninguno de los anteriores hay que escribir los atributos y valores que
            // cuelguen de él
            xmltw.WriteStartElement(treeNode.Name);

            foreach (TreeNode tn in treeNode.Nodes)
            {
                WriteXmlBranch(tn);
            }
            xmltw.WriteEndElement();
        }
        #endregion --- Registry Edit/Write Methods ---


        /// <summary>
        /// XPath queries must use the sg prefix for elements in defaultNamespace. Returns null when
        /// nothing matches, or after showing the error when the expression fails.
        /// </summary>
        public XmlNode SeleccionarNodo(string path)
        {

            try
            {
                XmlNamespaceManager xnsms = new XmlNamespaceManager(this.NameTable);
                xnsms.AddNamespace("sg", this.defaultNamespace);

                return this.SelectSingleNode(path, xnsms);
            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return null;
            }


        }


        private string defaultNamespace = "urn:quavifen:signo:signogate";

    }
}
