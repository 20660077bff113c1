/*
 * Sends a test message using the sender settings stored in a company's KeyConfig.xml. Main builds
 * PathEmpresa from the ruc. ObtenerDatosCorreo then reads either the root-level sender elements or
 * the Emails entry whose Id matches the code, and GenerarEnvio fills the HTML template and sends
 * it over SMTP. The useSSL field carries the SSL flag from ObtenerDatosCorreo to GenerarEnvio, so
 * the read must come first. Send failures come back as "false" rather than as exceptions.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Text;
using System.Web;
using System.Xml;
using ClassLibraryTools.Utils;

namespace GlobServiceFE.Helper
{
    public class MainSendMail
    {
        
        /// <summary>
        /// Set at the start of Main; the config lookup and txtLog both read it.
        /// </summary>
        public RutaEmpresaGlobal PathEmpresa { get; set; }

        private string useSSL = "";
        private string strResultado = "";

        /// <summary>
        /// Returns "Correo Enviado", "false" when sending fails, or a no-recipient message; Code
        /// selects the Emails entry in list mode.
        /// </summary>
        public string Main(string toEnv, string ruc, string Code = "")
        {
            PathEmpresa = new RutaEmpresaGlobal(ruc);

            try
            {
                Correo emailConfig = ObtenerDatosCorreo(ruc, Code);

                if (emailConfig.Contraseña == null)
                {
                    throw new Exception("No se encontraron correos de documento");
                }

                // An exception while decrypting passes through the rethrow below to the caller.
                emailConfig.Contraseña = Desencriptar.DecryptKey(emailConfig.Contraseña);
                emailConfig.Para = toEnv;

                //CORREO TO
                if (string.IsNullOrEmpty(toEnv))
                {
                    // A null or empty toEnv sends the test to the sender's own address.
                    emailConfig.Para = emailConfig.EmailEnvio;
                }

                // Nothing here sets CC or CCO, so they keep "" and this branch runs when both
                // toEnv and the sender address are empty, as when no config entry matched.
                if (emailConfig.Para == "" && emailConfig.CC == "" && emailConfig.CCO == "")
                {
                    strResultado = "No se encontro Correo(s) de destino";
                    this.txtLog(strResultado + " | " + ruc);
                }
                else
                {
                    strResultado = this.GenerarEnvio(ruc, emailConfig);
                }
            }
            catch (Exception)
            {
                throw;
            }

            return strResultado;
        }

        private string GenerarEnvio(string ruc, Correo emMail)
        {
            string response = "false";
            using (SmtpClient server = new SmtpClient(emMail.Dominio, emMail.Puerto))
            {
                this.txtLog("Inicio de envio de Correo: " + ruc);
                
                try
                {
                    NetworkCredential nc = new NetworkCredential(emMail.EmailEnvio, emMail.Contraseña);
                    server.Credentials = nc;
                    
                    // SSL is enabled only for the exact text "True"; values such as "true" or "S"
                    // disable it.
                    if (this.useSSL == "True")
                    {
                        server.EnableSsl = true;
                    }
                    else
                    {
                        server.EnableSsl = false;
                    }

                    MailMessage mail = new MailMessage();
                    string pathMail = "\\Template\\Plantilla.html";
                    // MapPath("~/") returns the site root with a trailing backslash, which
                    // GetDirectoryName drops; for C:\site\ the template path is
                    // C:\site\Template\Plantilla.html. This needs HttpContext.Current, so it only
                    // works inside a web request.
                    string basePath = System.IO.Path.GetDirectoryName(HttpContext.Current.Server.MapPath("~/"));
                    string fullPath = basePath + pathMail;
                    string mailBody = File.ReadAllText(fullPath, Encoding.UTF8);
                    // Only the #MAIL#, #DOMINIO# and #PORT# placeholders are replaced; the rest of
                    // the template passes through unchanged.
                    mailBody = mailBody.Replace("#MAIL#", emMail.EmailEnvio);
                    mailBody = mailBody.Replace("#DOMINIO#", emMail.Dominio);
                    mailBody = mailBody.Replace("#PORT#", emMail.Puerto.ToString());

                    mail.Priority = MailPriority.High;
                    mail.Subject = "Correo Configurado en WELTAREX ADE";
                    mail.Body = mailBody;
                    
                    mail.From = new MailAddress(emMail.EmailEnvio, emMail.EmailEnvio);

                    // Assigned on the static ServicePointManager, so the callback applies to every
                    // later connection in the process; it accepts a certificate only when there
                    // are no policy errors.
                    ServicePointManager.ServerCertificateValidationCallback = delegate (object s, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
                    { return sslPolicyErrors == SslPolicyErrors.None; };

                    this.txtLog("EMISOR |De: " + emMail.EmailEnvio + "|Host: " + emMail.Dominio);
                    this.txtLog("DESTINO |Para: " + emMail.Para + "|CC: " + emMail.CC + "|CCO: " + emMail.CCO);

                    string[] client = emMail.Para.Split(';');
                    foreach (string to in client)
                    {
                        if (to != "" && to.Contains("@"))
                        {
                            mail.To.Add(new MailAddress(to.TrimStart().TrimEnd()));
                        }
                    }
                    mail.IsBodyHtml = true;

                    if (emMail.CC != null)
                    {
                        if (emMail.CC != "")
                        {
                            // CC also accepts ':' as a separator by mapping it to ';'; CCO accepts
                            // only ';'.
                            emMail.CC = emMail.CC.Replace(':', ';');
                            string[] copy = emMail.CC.Split(';');
                            foreach (string cc in copy)
                            {
                                if (cc != "" && cc.Contains("@"))
                                {
                                    mail.CC.Add(cc.TrimStart().TrimEnd());
                                }
                            }
                        }
                    }
                    if (emMail.CCO != null)
                    {
                        if (emMail.CCO != "")
                        {
                            string[] copyo = emMail.CCO.Split(';');
                            foreach (string cco in copyo)
                            {
                                if (cco != "" && cco.Contains("@"))
                                {
                                    mail.Bcc.Add(cco.TrimStart().TrimEnd());
                                }
                            }
                        }
                    }
                    // With no valid To, CC or Bcc address, Send throws and the catch returns
                    // "false".
                    server.Send(mail);
                    mail = null;
                    this.txtLog("Correo Enviado");
                    this.txtLog("------------------------------------------------------------");
                    response = "Correo Enviado";
                }
                catch (Exception ex)
                {
                    // Failures are logged with the inner exception and not rethrown.
                    this.txtLog("Env Correo Prueba: " + ruc);
                    this.txtLog("Env Error: " + ex.Message);
                    this.txtLog("Env Error exepción: " + ex.InnerException);
                    response = "false";
                }
                finally
                {
                    this.txtLog("-------------------------------------------------");
                }
            }

            return response;
        }

        private Correo ObtenerDatosCorreo(string ruc, string Code = "")
        {
            // Reset on every call, so a sender without an SSL element uses SSL; the SSL text of
            // the chosen entry replaces it.
            useSSL= "True";
            Correo email = new Correo();

            try
            {
                XmlDocument xdoc = new XmlDocument();
                xdoc.Load(PathEmpresa.CONFIG);
                // configuracion Old
                string multiCorreo = xdoc.SelectSingleNode("/mainConfig/MultiCorreo").InnerText;
                // When MultiCorreo is absent, the lookup above throws; the catch logs it and the
                // empty Correo is returned.
                if (multiCorreo.Equals("False"))
                {
                    XmlNodeList nodeEmails = xdoc.SelectNodes("/mainConfig");
                    foreach (XmlNode itemNode in nodeEmails)
                    {
                        // Values are read only when a CorreoBool element exists at the root;
                        // otherwise every field stays empty.
                        if (itemNode.SelectSingleNode("CorreoBool") != null)
                        {
                            email.EmailEnvio = itemNode.SelectSingleNode("EmailEnvio").InnerText;
                            email.Contraseña = itemNode.SelectSingleNode("Contraseña").InnerText;
                            email.Dominio = itemNode.SelectSingleNode("Dominio").InnerText;
                            email.Puerto = Convert.ToInt32(itemNode.SelectSingleNode("Puerto").InnerText);
                            if(itemNode.SelectSingleNode("SSL") != null)
                            {
                                useSSL = itemNode.SelectSingleNode("SSL").InnerText;
                            }
                        }

                    }
                }
                // configuracion new 
                if (multiCorreo.Equals("True"))
                {
                    XmlNodeList nodeEmails = xdoc.SelectNodes("//Emails/Email");
                    foreach (XmlNode itemNode in nodeEmails)
                    {
                        // The Id is read as the first child, matching _Crear_Correo's order. When
                        // several entries share the code, the last one wins, and CorreoBool is
                        // required here too.
                        string inCode = itemNode.FirstChild.InnerText;
                        if (inCode == Code && xdoc.SelectSingleNode("/mainConfig/CorreoBool") != null)
                        {
                            email.EmailEnvio = itemNode.SelectSingleNode("EmailEnvio").InnerText;
                            email.Contraseña = itemNode.SelectSingleNode("Contraseña").InnerText;
                            email.Dominio = itemNode.SelectSingleNode("Dominio").InnerText;
                            email.Puerto = Convert.ToInt32(itemNode.SelectSingleNode("Puerto").InnerText);
                            if (itemNode.SelectSingleNode("SSL") != null)
                            {
                                useSSL = itemNode.SelectSingleNode("SSL").InnerText;
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                DateTime now = DateTime.Now;
                string dateNow = now.ToString("dd/MM/yyyy hh:mm:ss tt");
                // Errors are written straight to the log in UTF-8 with a timestamp on each line,
                // without creating the folder first.
                using (StreamWriter sw = new StreamWriter(PathEmpresa.LOGEmpresa, true, Encoding.UTF8))
                {
                    sw.WriteLine(dateNow + "|" + "ObtenDatos Configuracion : " + ruc);
                    sw.WriteLine(dateNow + "|" + "ObtenDatos Error: " + ex.Message);
                    sw.WriteLine(dateNow + "|" + "ObtenDatos Error exepción: " + ex.InnerException);
                    sw.Close();
                }
            }
            return email;
        }

        private void txtLog(string men)
        {
            // Appends the whole message with a 12-hour timestamp and a separator line in
            // ISO-8859-1.
            DateTime now = DateTime.Now;
            string dateNow = now.ToString("dd/MM/yyyy hh:mm:ss tt");

            // Crear directorio raiz si no existe
            this.CreateDirectory(PathEmpresa.RaizEmpresa);

            using (StreamWriter sw = new StreamWriter(PathEmpresa.LOGEmpresa, true, Encoding.GetEncoding("ISO-8859-1")))
            {
                sw.WriteLine(dateNow + "|" + men);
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
