using Xunit;

namespace myhome.Tests
{
    [Collection("Sitio")]
    public class AccesoTests
    {
        private readonly Sitio sitio;
        public AccesoTests(Sitio sitio) { this.sitio = sitio; }

        [Fact]
        public void A1_El_administrador_entra_y_abre_su_inicio()
        {
            var n = sitio.Navegador();
            Assert.Contains("name=\"usuario\"", n.Get("/"));
            var r = n.Entrar("admin", "admin123");
            Assert.Equal("/Home_AdminGral", r.GetProperty("Message").GetString());
            Assert.Contains("Usuarios del sistema", n.Get("/Home_AdminGral"));
        }

        [Fact]
        public void A1_Clave_incorrecta_y_pantalla_sin_sesion_regresan_al_acceso()
        {
            var n = sitio.Navegador();
            Assert.Equal("El usuario y/o la clave son incorrectos", n.Entrar("admin", "otra").GetProperty("responseText").GetString());
            var r = n.Respuesta("/Home_AdminGral");
            Assert.Equal(System.Net.HttpStatusCode.Found, r.StatusCode);
            Assert.Equal("/", r.Headers.Location.OriginalString);
        }
    }
}
