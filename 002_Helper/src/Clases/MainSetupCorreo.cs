/*
 * Applies SMTP sender settings, sent as an XML string, to a company's KeyConfig.xml and then sends
 * a test message through MainSendMail. Main resolves the company paths from the ruc, decodes and
 * parses the input, and then stores the values in one of two ways. With setMultiple "N" they
 * become single elements under the root; with "S" they go into an Emails list keyed by Id.
 * MultiCorreo records which mode is active. The node helpers build elements from the shared rdoc
 * field, so they only work after Main has loaded the config.
 */
using ClassLibraryTools.Utils;
using GlobServiceFE.Helper;
using System;
using System.Text;
using System.IO;
using System.Web;
using System.Xml;
using System.Collections.Generic;
using RutaEmpresaGlobal = GlobServiceFE.Helper.RutaEmpresaGlobal;

namespace GlobServiceFE.Clases
{
    public class MainSetupCorreo
    {
        private RutaEmpresaGlobal _pathEmpresa;
        public RutaEmpresaGlobal PathEmpresa
        {
            get
            {
                return _pathEmpresa;
            }
            set
            {
                _pathEmpresa = value;
            }
        }

        /// <summary>
        /// Status that Main returns: "1|" for a missing file or empty input and "0|" after a save;
        /// exceptions return "3|" directly.
        /// </summary>
        private string res = "";
        /// <summary>
        /// Config being edited; _Add_Correo_Default and _Crear_Correo create their elements from
        /// this document so they can be inserted into it.
        /// </summary>
        private XmlDocument rdoc;
        /// <summary>
        /// Filled from the optional setToEnv element; left empty, MainSendMail sends the test to
        /// the sender address itself.
        /// </summary>
        private string ToCorreo = "";
        public string Main(string cadena, string ruc)
        {
            // Built outside the try, so a failure reading the global config throws to the web
            // method instead of becoming "3|"; txtLog needs it set before its first call.
            PathEmpresa = new RutaEmpresaGlobal(ruc);
            try
            {
                this.txtLog(ruc+"_Iniciando el cambio de correo");
                if (!File.Exists(PathEmpresa.CONFIG))
                {
                    res = "1|No existe el archivo de configuracion";
                    this.txtLog(ruc + "_" + res);
                    return res;
                }

                // "&amp;" is replaced last, so an input of "&amp;lt;" ends as "&lt;", which the
                // parser keeps as text instead of turning it into markup.
                cadena = cadena.Replace("&lt;", "<");
                cadena = cadena.Replace("&gt;", ">");
                cadena = cadena.Replace("&amp;", "&");
                XmlDocument xdoc = new XmlDocument();
                xdoc.LoadXml(cadena);

                this.rdoc = new XmlDocument();
                this.rdoc.Load(PathEmpresa.CONFIG);

                XmlElement xmlRoot = rdoc.DocumentElement;

                // Both paths match only the document element, so each list holds at most one node
                // and each loop runs at most once; a config whose root is not mainConfig is
                // written back unchanged.
                XmlNodeList nodeSetup = xdoc.SelectNodes("/mainSetup");
                XmlNodeList nodeConfig = this.rdoc.SelectNodes("/mainConfig");

                if (nodeSetup.Count == 0)
                {
                    res = "1|No hay datos que este proporcionando";
                    this.txtLog(ruc + "_" + res);
                    return res;
                }

                String setMultiple = "";
                String setId = "";
                String setCorreo = "";
                String setClave = "";
                String setDominio = "";
                String setSSL = "";
                // These defaults stay when optional elements are absent; an empty setMultiple
                // matches neither mode below, and the file is saved and the test sent without
                // changes.
                int setPuerto = 0;
                //Generar Y recorrer nodo para obtener los valores.
                foreach (XmlNode itemNode in nodeSetup)
                {
                    // setMultiple, setId and setToEnv are optional; the other five elements are
                    // required, and a missing one throws a NullReferenceException that ends as
                    // "3|".
                    if (itemNode.SelectSingleNode("setMultiple") != null)
                    {
                        setMultiple = itemNode.SelectSingleNode("setMultiple").InnerText;
                    }

                    if (itemNode.SelectSingleNode("setId") != null)
                    {
                        setId = itemNode.SelectSingleNode("setId").InnerText;
                    }

                    setCorreo = itemNode.SelectSingleNode("setCorreo").InnerText;
                    setClave = itemNode.SelectSingleNode("setClave").InnerText;
                    // The stored password is the output of Encriptar.EncryptKey; MainSendMail
                    // passes it through Desencriptar.DecryptKey before logging in, so the two
                    // calls must stay paired.
                    setClave = Encriptar.EncryptKey(setClave);
                    setDominio = itemNode.SelectSingleNode("setDominio").InnerText;
                    // A non-numeric port such as "25a" throws here, returning "3|" before anything
                    // is saved.
                    setPuerto = int.Parse(itemNode.SelectSingleNode("setPuerto").InnerText);
                    setSSL = itemNode.SelectSingleNode("setSSL").InnerText;

                    if (itemNode.SelectSingleNode("setToEnv") != null)
                    {
                        this.ToCorreo = itemNode.SelectSingleNode("setToEnv").InnerText;
                    }
                }

                foreach (XmlNode itemNode in nodeConfig)
                {
                    if (setMultiple.Equals("N"))
                    {
                        // MultiCorreo is appended only when missing and otherwise overwritten, so
                        // repeated calls keep a single element.
                        if (xmlRoot.SelectSingleNode("/mainConfig/MultiCorreo") == null)
                        {
                            XmlNode node = this.rdoc.CreateElement("MultiCorreo");
                            node.InnerText = "False";
                            xmlRoot.InsertAfter(node, xmlRoot.LastChild);
                        }
                        else
                        {
                            xmlRoot.SelectSingleNode("/mainConfig/MultiCorreo").InnerText = "False";
                        }

                        Dictionary<String, String> keyVal = new Dictionary<String, String>()
                        {
                            { "EmailEnvio", setCorreo},
                            { "Contraseña", setClave},
                            { "Dominio", setDominio},
                            { "Puerto", setPuerto.ToString()},
                            { "SSL", setSSL}
                        };

                        // Each pair is passed alone because _Add_Correo_Default only handles the
                        // first pair it gets; it removes the old element with that name, and the
                        // new one is appended at the end of the root.
                        foreach (KeyValuePair<string, string> keyIn in keyVal)
                        {
                            Dictionary<String, String> keyValIn = new Dictionary<String, String>()
                            {
                                { keyIn.Key, keyIn.Value}
                            };

                            XmlNode node = this._Add_Correo_Default(keyValIn);
                            xmlRoot.InsertAfter(node, xmlRoot.LastChild);

                        }

                        // RemoveAll empties the first Emails element found at any depth, removing
                        // its children and attributes but keeping the element itself; the ?. skips
                        // this when there is none.
                        xmlRoot.SelectSingleNode("//Emails")?.RemoveAll();
                    }

                    // List mode drops the root-level sender elements, so only the Emails list
                    // describes senders.
                    if (setMultiple.Equals("S"))
                    {
                        //BORRA CONFIG DEFAULT OLD
                        if (xmlRoot.SelectSingleNode("EmailEnvio") != null)
                        {
                            xmlRoot.RemoveChild(xmlRoot.SelectSingleNode("EmailEnvio"));
                        }
                        if (xmlRoot.SelectSingleNode("Contraseña") != null)
                        {
                            xmlRoot.RemoveChild(xmlRoot.SelectSingleNode("Contraseña"));
                        }
                        if (xmlRoot.SelectSingleNode("Dominio") != null)
                        {
                            xmlRoot.RemoveChild(xmlRoot.SelectSingleNode("Dominio"));
                        }
                        if (xmlRoot.SelectSingleNode("Puerto") != null)
                        {
                            xmlRoot.RemoveChild(xmlRoot.SelectSingleNode("Puerto"));
                        }
                        if (xmlRoot.SelectSingleNode("SSL") != null)
                        {
                            xmlRoot.RemoveChild(xmlRoot.SelectSingleNode("SSL"));
                        }


                        if (xmlRoot.SelectSingleNode("/mainConfig/MultiCorreo") == null)
                        {
                            XmlNode node = this.rdoc.CreateElement("MultiCorreo");
                            node.InnerText = "True";
                            xmlRoot.InsertAfter(node, xmlRoot.LastChild);
                        }
                        else
                        {
                            xmlRoot.SelectSingleNode("/mainConfig/MultiCorreo").InnerText = "True";
                        }

                        // faltaEmails becomes "0" only when the Emails element is found, and stays
                        // "1" otherwise, including when the lookup throws.
                        XmlNode nodeEmails = null;
                        string faltaEmails = "1";
                        try
                        {
                            nodeEmails = xmlRoot.SelectSingleNode("/mainConfig/Emails");
                        }
                        catch (Exception)
                        {
                            faltaEmails = "1";
                        }
                        finally
                        {
                            if (nodeEmails != null)
                            {
                                faltaEmails = "0";
                            }
                        }


                        if (faltaEmails.Equals("1"))
                        {
                            XmlNode nodeXml = this.rdoc.CreateElement("Emails");
                            XmlNode node = this._Crear_Correo(setId, setCorreo, setClave, setDominio, setPuerto, setSSL);
                            nodeXml.AppendChild(node);
                            xmlRoot.InsertAfter(nodeXml, xmlRoot.LastChild);
                        }

                        if (faltaEmails.Equals("0"))
                        {
                            // Every Email whose Id equals setId is overwritten in place. With Ids
                            // "1" and "2", setId "2" updates entry 2, while setId "3" appends the
                            // prepared node as a new entry.
                            XmlNodeList nodeEmail = this.rdoc.SelectNodes("//Emails/Email");
                            XmlNode nodeXml = this._Crear_Correo(setId, setCorreo, setClave, setDominio, setPuerto, setSSL);

                            string existeId = "N";


                            foreach (XmlNode itemnode in nodeEmail)
                            {
                                // An Email without an Id child throws here, which returns "3|" and
                                // leaves the file unsaved.
                                if (itemnode.SelectSingleNode("Id").InnerText == setId)
                                {
                                    itemnode.SelectSingleNode("EmailEnvio").InnerText = setCorreo;
                                    itemnode.SelectSingleNode("Contraseña").InnerText = setClave;
                                    itemnode.SelectSingleNode("Dominio").InnerText = setDominio;
                                    itemnode.SelectSingleNode("Puerto").InnerText = setPuerto.ToString();
                                    itemnode.SelectSingleNode("SSL").InnerText = setSSL;
                                    existeId = "S";
                                }
                            }
                            if (existeId == "N")
                            {
                                xmlRoot.SelectSingleNode("/mainConfig/Emails").AppendChild(nodeXml);
                            }

                        }
                    }


                }
                // Nothing reaches disk before this write, so any earlier exception leaves the file
                // as it was.
                string xmls = rdoc.InnerXml;
                File.WriteAllText(PathEmpresa.CONFIG, xmls);

                res = "se ha actualizado el setup correo";
                this.txtLog(ruc + "_" + res);

                this.txtLog(ruc + "_"+ "Correo: "+ setCorreo + " |Dominio: "+ setDominio + " |Puerto: "+ setPuerto.ToString());
                this.txtLog(ruc + "_" + "Se enviara un correo de prueba");
                // SE ENVIA CORREO DE PRUEBA
                var mailMethod = new MainSendMail();
                // The test runs after the save, so an exception from MainSendMail returns "3|"
                // even though the settings are already stored. A send failure that MainSendMail
                // catches still yields "0|". setId is passed as the code so that list mode reads
                // back the entry just saved.
                mailMethod.Main(ToCorreo, ruc, setId);

                res = "0|"+res;
            }
            catch (Exception ex)
            {
                return "3|Fails : "+ex.Message;
            }
            

            
            return res;
        }

        //--------------------SETUP DE CORREO ANTIGUO
        XmlNode _Add_Correo_Default(Dictionary<string, string> keyVal)
        {
            // Removes the root child named by the first key and returns a new detached element
            // with that name and value, which the caller must insert. The loop returns on its
            // first pass, so later pairs are ignored, and an empty dictionary returns null.
            foreach (KeyValuePair<string, string> itemPar in keyVal)
            {

                // The bare key only matches direct children of the root, so elements with the same
                // name inside Emails/Email are untouched.
                if (this.rdoc.DocumentElement.SelectSingleNode(itemPar.Key) != null)
                {
                    this.rdoc.DocumentElement.RemoveChild(this.rdoc.DocumentElement.SelectSingleNode(itemPar.Key));
                }
                XmlNode node = rdoc.CreateElement(itemPar.Key);
                node.InnerText = itemPar.Value;
                return node;
            }
            return null;
        }
        //--------------------CREAR SETUP DE CORREO-----------------

        XmlNode _Crear_Correo(string id, string correo, string clave, string dominio, int puerto, string ssl)
        {

            // Children are created in the order Id, EmailEnvio, Contraseña, Dominio, Puerto, SSL;
            // MainSendMail reads the Id as the first child, so Id must stay first.
            XmlNode Email_Node = this.rdoc.CreateElement("Email");
            XmlElement Id_element = this.rdoc.CreateElement("Id");
            XmlElement EmailEnvio_element = this.rdoc.CreateElement("EmailEnvio");
            XmlElement Contraseña_element = this.rdoc.CreateElement("Contraseña");
            XmlElement Dominio_element = this.rdoc.CreateElement("Dominio");
            XmlElement Puerto_element = this.rdoc.CreateElement("Puerto");
            XmlElement SSL_element = this.rdoc.CreateElement("SSL");

            Id_element.InnerText = id;
            EmailEnvio_element.InnerText = correo;
            Contraseña_element.InnerText = clave;
            Dominio_element.InnerText = dominio;
            Puerto_element.InnerText = puerto.ToString();
            SSL_element.InnerText = ssl;

            Email_Node.AppendChild(Id_element);
            Email_Node.AppendChild(EmailEnvio_element);
            Email_Node.AppendChild(Contraseña_element);
            Email_Node.AppendChild(Dominio_element);
            Email_Node.AppendChild(Puerto_element);
            Email_Node.AppendChild(SSL_element);

            return Email_Node;
        }
        //------------------------CREAR TXT LOG
        private void txtLog(string men)
        {
            // Appends a line with a 12-hour timestamp plus a separator to the company log, in
            // ISO-8859-1.
            DateTime now = DateTime.Now;
            string dateNow = now.ToString("dd/MM/yyyy hh:mm:ss tt");

            // Only the text between the first and second underscore is logged, so
            // "20100_Iniciando" writes "Iniciando"; a message without an underscore throws
            // IndexOutOfRangeException.
            string[] splitEmpresa = men.Split('_');

            // Crear directorio raiz si no existe
            this.CreateDirectory(PathEmpresa.RaizEmpresa);

            // Only the root folder is created beforehand; the writer appends to LOGEmpresa and
            // creates the file when it is absent.
            using (StreamWriter sw = new StreamWriter(PathEmpresa.LOGEmpresa, true, Encoding.GetEncoding("ISO-8859-1")))
            {
                sw.WriteLine(dateNow + "|" + splitEmpresa[1]);
                sw.WriteLine("------------------------------------------------------------");
            }
        }

        private void CreateDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }
    }
}
