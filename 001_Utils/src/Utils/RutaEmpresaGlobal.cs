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

            var PathConfiGglobal = ConfigurationManager.AppSettings["ConfigGlobal"];

            string RaizEmpresa = "";

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();           
            doc.Load(PathConfiGglobal);

            XmlNodeList nodelist = doc.SelectNodes("/ConfigGlobal");

            foreach (XmlNode caja in nodelist)
            {
                RaizEmpresa = caja.SelectSingleNode("Raiz").InnerText;
                Convertidorpdf = caja.SelectSingleNode("Convertidorpdf").InnerText;
                PathPDF = caja.SelectSingleNode("PathPDF").InnerText + ruc + @"\\";
            }
            this.RaizEmpresa = RaizEmpresa;
            ORIGEN = RaizEmpresa + ruc + @"\ORIGEN\PLANILLA\";
            LOGEmpresa = RaizEmpresa + ruc + @"\LOG\PLANILLA\";
            CONFIG = RaizEmpresa + ruc + @"\CONFIG\KeyConfig.xml";
            UrlLogo = ruc+".png";
            HTMLxslt = RaizEmpresa + ruc + @"\DOCUMENTO_CE\HTML\PLANILLA\";
            Plantillaxslt = RaizEmpresa + ruc + @"\DOCUMENTO_CE\FORMATOPLANILLA\Plantilla.xsl";

        }
    }
}
