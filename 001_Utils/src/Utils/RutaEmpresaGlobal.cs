/*
 * Builds a company's folder and file paths from its ruc. It loads the XML file named by the
 * "ConfigGlobal" app setting and reads Raiz, Convertidorpdf and PathPDF from its root. It then
 * joins the root folder, ruc and fixed subfolders.
 */
using System.Configuration;
using System.Xml;

namespace ClassLibraryTools.Utils
{
    public class RutaEmpresaGlobal
    {
        public string RaizEmpresa { get; set; }
        public string ORIGEN { get; set; }
        public string PLANTILLA { get; set; }
        public string DICCIONARIO { get; set; }
        public string LOGEmpresa { get; set; }
        public string CONFIG { get; set; }
        public string DRAIZ { get; set; }
        public string CorreoOkHtml { get; set; }
        public string PathPDF { get; set; }
        public string UrlLogo { get; set; }
        public string Convertidorpdf { get; set; }

        public string HTMLxslt { get; set; }

        public string Plantillaxslt { get; set; }

        public RutaEmpresaGlobal(string ruc)
        {

            var pathConfigGlobal = ConfigurationManager.AppSettings["ConfigGlobal"];

            // Local shadowing the property; it stays "" if the root is not ConfigGlobal, and is
            // copied to the property below.
            string RaizEmpresa = "";

            XmlDocument doc = new XmlDocument();
            doc.Load(pathConfigGlobal);

            XmlNodeList nodelist = doc.SelectNodes("/ConfigGlobal");

            // An XML document has one root, so this runs at most once; a missing child element
            // throws NullReferenceException.
            foreach (XmlNode itemNode in nodelist)
            {
                RaizEmpresa = itemNode.SelectSingleNode("Raiz").InnerText;
                Convertidorpdf = itemNode.SelectSingleNode("Convertidorpdf").InnerText;
                // Verbatim @"\\" appends two backslashes, e.g. "C:\PDF\" + "20123" gives
                // "C:\PDF\20123\\".
                PathPDF = itemNode.SelectSingleNode("PathPDF").InnerText + ruc + @"\\";
            }
            this.RaizEmpresa = RaizEmpresa;
            // Assumes Raiz ends with a separator; no separator is added before ruc.
            ORIGEN = RaizEmpresa + ruc + @"\ORIGEN\PLANILLA\";
            LOGEmpresa = RaizEmpresa + ruc + @"\LOG\PLANILLA\";
            CONFIG = RaizEmpresa + ruc + @"\CONFIG\KeyConfig.xml";
            UrlLogo = ruc+".png";
            HTMLxslt = RaizEmpresa + ruc + @"\DOCUMENTO_CE\HTML\PLANILLA\";
            Plantillaxslt = RaizEmpresa + ruc + @"\DOCUMENTO_CE\FORMATOPLANILLA\Plantilla.xsl";

        }
    }
}
