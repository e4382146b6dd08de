// Stand-in for the SDKCONTPAQNGLib COM type library of the Contabilidad/Bancos system, a Windows
// host program that these machines lack. It holds only the members that Program.cs uses: the
// session opens and signs in without a server or a dialog, and the company databases are the
// names in ListaEmpresas.txt, in the program's folder.
using System;
using System.IO;
using System.Linq;

namespace SDKCONTPAQNGLib
{
    public class TSdkSesion
    {
        public int conexionActiva = 0;
        public int ingresoUsuario = 0;

        public void iniciaConexion()
        {
            conexionActiva = 1;
        }

        /// <summary>
        /// Signs in with no dialog, once the connection is active.
        /// </summary>
        public void firmaUsuario()
        {
            if (conexionActiva == 1)
            {
                ingresoUsuario = 1;
            }
        }

        public void finalizaConexion()
        {
            conexionActiva = 0;
            ingresoUsuario = 0;
        }
    }

    /// <summary>
    /// A cursor over the company database names, one a line, blank lines skipped. Each move
    /// returns non-zero when it stands on a name and 0 when there is none left.
    /// </summary>
    public class TSdkListaEmpresas
    {
        private string[] empresas = new string[0];
        private int posicion = -1;

        public string NombreBDD
        {
            get { return posicion >= 0 && posicion < empresas.Length ? empresas[posicion] : string.Empty; }
        }

        public int buscaPrimero()
        {
            empresas = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ListaEmpresas.txt"))
                .Where(linea => !string.IsNullOrWhiteSpace(linea)).ToArray();
            posicion = 0;
            return posicion < empresas.Length ? 1 : 0;
        }

        public int buscaSiguiente()
        {
            posicion++;
            return posicion < empresas.Length ? 1 : 0;
        }
    }
}
