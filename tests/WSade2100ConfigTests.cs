/*
 * xUnit tests for WSade2100Config.UpdateSetupEmail, which rewrites a company's KeyConfig.xml under
 * App_Data relative to the working directory. Empresa writes the starting file, Setup builds the
 * request text, UpdateSetupEmail runs, and Config reloads the file so the asserts check what was
 * saved. Replies are a numeric code, a pipe and a message, with 0 for success. Each test uses its
 * own ruc, so tests never share a file. The last test checks the library's encryption round trip
 * and the company path strings.
 */
using System.IO;
using System.Xml;
using ClassLibraryTools.Utils;
using Xunit;

namespace GlobServiceFE.Tests
{
    public class WSade2100ConfigTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each Fact, so every test gets a fresh service
        /// object.
        /// </summary>
        private readonly WSade2100Config servicio = new WSade2100Config();

        // Deja el KeyConfig.xml de la empresa en <Raiz><ruc>\CONFIG, como el arranque
        private static void Empresa(string ruc, string keyConfig)
        {
            // CreateDirectory also creates missing parent folders and does nothing if they exist.
            // WriteAllText overwrites, so reruns always start from the given XML.
            Directory.CreateDirectory("App_Data/" + ruc + "/CONFIG");
            File.WriteAllText("App_Data/" + ruc + "/CONFIG/KeyConfig.xml", keyConfig);
        }

        /// <summary>
        /// Reads the file from disk again, so the asserts see what UpdateSetupEmail persisted, not
        /// any in-memory copy.
        /// </summary>
        private static XmlElement Config(string ruc)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load("App_Data/" + ruc + "/CONFIG/KeyConfig.xml");
            return doc.DocumentElement;
        }

        private static string Setup(string multiple, string id, string correo, string clave, string puerto = "2525")
        {
            return "&lt;mainSetup&gt;&lt;setMultiple&gt;" + multiple + "&lt;/setMultiple&gt;&lt;setId&gt;" + id + "&lt;/setId&gt;"
                + "&lt;setCorreo&gt;" + correo + "&lt;/setCorreo&gt;&lt;setClave&gt;" + clave + "&lt;/setClave&gt;"
                + "&lt;setDominio&gt;127.0.0.1&lt;/setDominio&gt;&lt;setPuerto&gt;" + puerto + "&lt;/setPuerto&gt;"
                + "&lt;setSSL&gt;False&lt;/setSSL&gt;&lt;/mainSetup&gt;";
        }

        [Fact]
        public void SetupMultipleAgregaYActualizaElCorreoPorId()
        {
            // Empresa que tenia una sola cuenta
            Empresa("20000000001", "<mainConfig><CorreoBool>True</CorreoBool><Emails /><MultiCorreo>False</MultiCorreo><EmailEnvio>ventas@empresa.pe</EmailEnvio></mainConfig>");

            // Multiple mode "S" with Id FAC adds an Email entry. The password is stored encrypted,
            // so it is compared after DecryptKey.
            Assert.Equal("0|se ha actualizado el setup correo", servicio.UpdateSetupEmail(Setup("S", "FAC", "facturas@empresa.pe", "secreta1"), "20000000001"));
            XmlNode email = Config("20000000001").SelectSingleNode("Emails/Email");
            Assert.Equal("FAC", email.SelectSingleNode("Id").InnerText);
            Assert.Equal("secreta1", Desencriptar.DecryptKey(email.SelectSingleNode("Contraseña").InnerText));

            // A second call with the same Id replaces the entry instead of appending one.
            // Emails/Email count stays at 1, MultiCorreo becomes True, and the top-level
            // EmailEnvio is removed.
            Assert.Equal("0|se ha actualizado el setup correo", servicio.UpdateSetupEmail(Setup("S", "FAC", "ventas@empresa.pe", "secreta2"), "20000000001"));
            XmlElement config = Config("20000000001");
            Assert.Equal("True", config.SelectSingleNode("MultiCorreo").InnerText);
            Assert.Null(config.SelectSingleNode("EmailEnvio"));
            Assert.Equal(1, config.SelectNodes("Emails/Email").Count);
            Assert.Equal("ventas@empresa.pe", config.SelectSingleNode("Emails/Email/EmailEnvio").InnerText);
            Assert.Equal("secreta2", Desencriptar.DecryptKey(config.SelectSingleNode("Emails/Email/Contraseña").InnerText));
        }

        [Fact]
        public void SetupSimpleDejaSoloLaUltimaCuenta()
        {
            // Starts from a config that already holds one Emails entry, to show that simple mode
            // clears it.
            Empresa("20000000005", "<mainConfig><CorreoBool>True</CorreoBool><Emails><Email><Id>FAC</Id></Email></Emails></mainConfig>");

            Assert.Equal("0|se ha actualizado el setup correo", servicio.UpdateSetupEmail(Setup("N", "", "ventas@empresa.pe", "secreta1"), "20000000005"));
            // In simple mode "N" the last call wins. There is exactly one top-level EmailEnvio,
            // its port is 587, and Emails ends up empty.
            Assert.Equal("0|se ha actualizado el setup correo", servicio.UpdateSetupEmail(Setup("N", "", "compras@empresa.pe", "secreta2", "587"), "20000000005"));
            XmlElement config = Config("20000000005");
            Assert.Equal("False", config.SelectSingleNode("MultiCorreo").InnerText);
            Assert.Equal(1, config.SelectNodes("EmailEnvio").Count);
            Assert.Equal("compras@empresa.pe", config.SelectSingleNode("EmailEnvio").InnerText);
            Assert.Equal("secreta2", Desencriptar.DecryptKey(config.SelectSingleNode("Contraseña").InnerText));
            Assert.Equal("127.0.0.1", config.SelectSingleNode("Dominio").InnerText);
            Assert.Equal("587", config.SelectSingleNode("Puerto").InnerText);
            Assert.Equal("False", config.SelectSingleNode("SSL").InnerText);
            Assert.False(config.SelectSingleNode("Emails").HasChildNodes);

            // Config sin <Emails>: igual se guarda la cuenta
            Empresa("20000000006", "<mainConfig><CorreoBool>True</CorreoBool></mainConfig>");
            // With no Emails element in the config, simple mode still writes the top-level
            // account.
            Assert.Equal("0|se ha actualizado el setup correo", servicio.UpdateSetupEmail(Setup("N", "", "ventas@empresa.pe", "secreta1"), "20000000006"));
            Assert.Equal("ventas@empresa.pe", Config("20000000006").SelectSingleNode("EmailEnvio").InnerText);
        }

        [Fact]
        public void SetupRespondeLosErrores()
        {
            // The folder exists but has no CONFIG/KeyConfig.xml, which gives code 1.
            Directory.CreateDirectory("App_Data/20000000004");
            Assert.Equal("1|No existe el archivo de configuracion", servicio.UpdateSetupEmail(Setup("S", "FAC", "facturas@empresa.pe", "secreta1"), "20000000004"));

            Empresa("20000000002", "<mainConfig><CorreoBool>True</CorreoBool><Emails /></mainConfig>");
            // A root other than mainSetup gives code 1 with no data message.
            Assert.Equal("1|No hay datos que este proporcionando", servicio.UpdateSetupEmail("&lt;otroSetup /&gt;", "20000000002"));
            // Port text "puerto" gives code 3. Only the prefix is checked because the rest is the
            // failure message.
            Assert.StartsWith("3|Fails : ", servicio.UpdateSetupEmail(Setup("S", "FAC", "facturas@empresa.pe", "secreta1", "puerto"), "20000000002"));
        }

        [Fact]
        public void LibreriaEncriptaYArmaLasRutasDeLaEmpresa()
        {
            // Encrypting then decrypting must return the original text.
            Assert.Equal("secreta1", Desencriptar.DecryptKey(Encriptar.EncryptKey("secreta1")));

            RutaEmpresaGlobal ruta = new RutaEmpresaGlobal("20000000003");
            // The expected paths mix '/' and '\' exactly as the class builds them. PathPDF ends
            // with two backslashes.
            Assert.Equal(@"./App_Data/20000000003\CONFIG\KeyConfig.xml", ruta.CONFIG);
            Assert.Equal(@"./App_Data/20000000003\ORIGEN\PLANILLA\", ruta.ORIGEN);
            Assert.Equal(@"./App_Data/PDF/20000000003\\", ruta.PathPDF);
            Assert.Equal("wkhtmltopdf", ruta.Convertidorpdf);

            // CrearDirectorio must create the company's LOG/PLANILLA folder under App_Data.
            UtilGlobal.Instance.CrearDirectorio(ruta.LOGEmpresa);
            Assert.True(Directory.Exists("App_Data/20000000003/LOG/PLANILLA"));
        }
    }
}
