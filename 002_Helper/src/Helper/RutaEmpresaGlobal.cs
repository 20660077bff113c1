/*
 * Derives a company's root, log and config paths from the Raiz value of a global XML file whose
 * location comes from the ConfigGlobal app setting. Raiz is concatenated directly, so Raiz
 * "D:\Data\" with ruc "20100" gives CONFIG D:\Data\20100\CONFIG\KeyConfig.xml.
 */
using System;
using System.Configuration;
using System.Web;
using System.Xml;

namespace GlobServiceFE.Helper
{
    public class RutaEmpresaGlobal
    {
        public string RaizEmpresa { get; set; }

        public string LOGEmpresa { get; set; }

        public String CONFIG { get; set; }

        public RutaEmpresaGlobal(string ruc)
        {
            string pathConfigGlobal = ConfigurationManager.AppSettings["ConfigGlobal"];
            string basePathFolder = "";

            XmlDocument xdoc = new XmlDocument();
            xdoc.Load(pathConfigGlobal);
            XmlNodeList nodeConfigGlobal = xdoc.SelectNodes("/ConfigGlobal");

            foreach (XmlNode itemNode in nodeConfigGlobal)
            {
                basePathFolder = itemNode.SelectSingleNode("Raiz").InnerText;
            }

            this.RaizEmpresa = basePathFolder;
            this.LOGEmpresa = basePathFolder + ruc+ @"\Log_SetUp.txt";
            this.CONFIG = basePathFolder + ruc + @"\CONFIG\KeyConfig.xml";
        }
    }
}
