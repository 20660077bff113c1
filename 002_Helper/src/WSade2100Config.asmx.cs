/*
 * Exposes one ASMX method that runs MainSetupCorreo.Main on a fresh instance per call and returns
 * its "code|message" status.
 */
using System.ComponentModel;
using System.Web.Services;
using System.Web.UI;

namespace GlobServiceFE
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    public class WSade2100Config : WebService
    {
        [WebMethod]
        public string UpdateSetupEmail(string cadena, string ruc)
        {
            Clases.MainSetupCorreo setupCorreo = new Clases.MainSetupCorreo();
            return setupCorreo.Main(cadena, ruc);
        }
    }
}
