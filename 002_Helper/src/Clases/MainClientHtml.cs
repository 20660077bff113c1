/*
 * Declares a class whose only member is an empty parameterless constructor, with no state.
 */
using ClassLibraryTools.Utils;
using GlobServiceFE.Helper;
using System.Web;
using System.Security.Cryptography.X509Certificates;

namespace GlobServiceFE.Clases
{
    public class MainClientHtml
    {
        public MainClientHtml()
        {
     
        }
    }
}
