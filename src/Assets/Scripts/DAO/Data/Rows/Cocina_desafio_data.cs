/*
 * Declares Cocina_desafio_data, a Row whose Jugadores and Platos are strings, Fecha_creacion and
 * Puntuacion floats, and the rest long.
 */
namespace DAO
{
    public class Cocina_desafio_data : Row
    {
        public long Id_organizador;
        public float Fecha_creacion;
        public long Dificultad;
        public long Tema_del_dia;
        public long Paciencia_tipo;
        public string Jugadores;
        public string Platos;
        public long Grabar_video;
        public float Puntuacion;
        public long Puntuacion_a_superar;
    }
}
