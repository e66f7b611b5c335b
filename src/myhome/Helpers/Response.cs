namespace myhome.Helpers
{
    // Respuesta JSON de las acciones (vive aquí: myhome.Models.Response es el espacio de nombres de Reply)
    public class Response
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public int Id { get; set; }
        public string responseText { get; set; }
    }
}
