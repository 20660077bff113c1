/*
 * Holds one sender's SMTP settings plus its recipient lists; the constructor sets every string to
 * empty and the port to 0, so unread fields are "" rather than null.
 */
namespace GlobServiceFE.Helper
{
    public class Correo
    {
        public string Nombre { get; set; }
        public string Para { get; set; }
        public string CC { get; set; }
        public string CCO { get; set; }
        public string EmailEnvio { get; set; }
        public string Contraseña { get; set; }
        public string Dominio { get; set; }
        public int Puerto { get; set; }

        public string SSL { get; set; }

        public Correo()
        {
            this.Nombre = "";
            this.Para = "";
            this.CC = "";
            this.CCO = "";
            this.EmailEnvio = "";
            this.Contraseña = "";
            this.Dominio = "";
            this.Puerto = 0;
            this.SSL = "";
        }
    }
}
