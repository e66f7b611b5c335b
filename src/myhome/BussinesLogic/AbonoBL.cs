/*
 * Business layer for payments and charges. Each method builds a new AbonoDB and returns its result
 * unchanged, so no state is kept between calls and every rule lives below this class. Read methods
 * return lists, even where a single record is looked up by id. Write methods return the bool that
 * the data layer gives back.
 */
using myhome.DataBase;
using myhome.Models;
using System.Collections.Generic;

namespace myhome.BussinesLogic
{
    public class AbonoBL
    {
        public List<Pago> Listar_Pagos_Pendientes(Acceso entrada) { return new AbonoDB().Listar_Pagos_Pendientes(entrada); }
        public List<Pago> Listar_Pagos_Pendientes_Autorizar(Acceso entrada) { return new AbonoDB().Listar_Pagos_Pendientes_Autorizar(entrada); }
        public List<Pago> Listar_Pagos_Autorizados(Acceso entrada) { return new AbonoDB().Listar_Pagos_Autorizados(entrada); }
        public List<Abono> Listar_Cargos_Con_Saldo(Acceso entrada) { return new AbonoDB().Listar_Cargos_Con_Saldo(entrada); }
        public List<Abono> Datos_Cargo(Acceso entrada, int Id_Cnsc_Cargo) { return new AbonoDB().Datos_Cargo(entrada, Id_Cnsc_Cargo); }
        public List<Abono> Listar_Cargos_Con_Abono(Acceso entrada, int Id_Cnsc_Cargo) { return new AbonoDB().Listar_Cargos_Con_Abono(entrada, Id_Cnsc_Cargo); }
        public List<Abono> Datos_Cargo_Abono(Acceso entrada, int Id_Abono) { return new AbonoDB().Datos_Cargo_Abono(entrada, Id_Abono); }
        public List<Abono> Listar_Abonos_Capturados(Acceso entrada) { return new AbonoDB().Listar_Abonos_Capturados(entrada); }
        public List<Abono> Listar(Acceso entrada) { return new AbonoDB().Listar(entrada); }
        /// <summary>
        /// A lookup by one id still yields a list, and no emptiness check is made here.
        /// </summary>
        public List<Abono> Dato_Abono(Acceso entrada, int Id_Abono) { return new AbonoDB().Dato_Abono(entrada, Id_Abono); }
        /// <summary>
        /// Rejection, authorization and deletion pass only the id, while Registrar and Actualizar
        /// pass the whole Abono object on.
        /// </summary>
        public bool Rechazar_Captura_Abono(Acceso entrada, int Id_Abono) { return new AbonoDB().Rechazar_Captura_Abono(entrada, Id_Abono); }
        public bool Autorizar_Captura_Abono(Acceso entrada, int Id_Abono) { return new AbonoDB().Autorizar_Captura_Abono(entrada, Id_Abono); }
        public bool Registrar(Acceso entrada, Abono abono) { return new AbonoDB().Registrar(entrada, abono); }
        public bool Actualizar(Acceso entrada, Abono abono) { return new AbonoDB().Actualizar(entrada, abono); }
        public bool Eliminar(Acceso entrada, int Id_Abono) { return new AbonoDB().Eliminar(entrada, Id_Abono); }
    }
}
