/*
 * Console launcher that lets a user pick a system from a one-key menu, starts that system's SDK,
 * and then ends the session again. Menu turns the key into a system name and an install folder and
 * passes them to iniciarSistemasComerciales, which chooses one of two P/Invoke wrapper classes and
 * then hands off to cerrarSesion. The fourth choice instead drives the COM session objects in
 * iniciarContabilidadBancos: connect, sign in, list companies, disconnect. Screens go back to the
 * menu by calling Menu again instead of returning, and Escape ends the process.
 */
using SDKCONTPAQNGLib;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ConexionSistemas
{
    public class Program
    {
        /// <summary>
        /// Main only creates an instance and enters the menu; after that, all navigation runs
        /// through calls among the instance methods.
        /// </summary>
        static void Main(string[] args)
        {
            Program programa = new Program();
            programa.Menu();
        }

        /// <summary>
        /// Draws the menu, reads one key and dispatches on it. A, F and C each set a name and a
        /// folder, pause, and start the session. B goes to the company listing, Escape exits with
        /// code 0, and any other key shows an error and redraws the menu.
        /// </summary>
        public void Menu()
        {
            string sistema;
            string rutaCarpetaSistema = string.Empty;
            Console.Clear();
            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.WriteLine("\t\t|------------------------|");
            Console.WriteLine("\t\t|==== MENU PRINCIPAL ==  |");
            Console.WriteLine("\t\t|------------------------|");
            Console.WriteLine(" ");
            Console.WriteLine("\t\t[A]- AdminPAQ");
            Console.WriteLine("\t\t[F] Factura Electrónica");
            Console.WriteLine("\t\t[C] CONTPAQi COMERCIAL");
            Console.WriteLine("\t\t[B] CONTPAQi Contabilidad/Bancos");
            Console.WriteLine(" ");
            Console.WriteLine("\t\t------------------------");
            Console.WriteLine("\t\t| [ESC] Salir          |");
            Console.WriteLine("\t\t------------------------");
            Console.Write("\t\tOpción[ ]");
            Console.SetCursorPosition(23, 12);

            // Passing true intercepts the key, so the pressed letter is not echoed onto the drawn
            // menu.
            var oCharacter = Console.ReadKey(true);
            Console.Clear();
            Console.ResetColor();
            switch (oCharacter.Key)
            {
                case ConsoleKey.A:
                    sistema = "AdminPAQ";
                    rutaCarpetaSistema = @"C:\Program Files (x86)\Compacw\AdminPAQ";
                    Console.WriteLine("Selección: ");
                    Console.WriteLine("Sistema: {0}", sistema);
                    Console.WriteLine("Ruta: {0}", rutaCarpetaSistema);
                    Console.WriteLine("Presione cualquier Tecla!!!...");
                    Console.ReadKey();
                    // The sistema string set above must match the literal tested in
                    // iniciarSistemasComerciales and cerrarSesion exactly, because that comparison
                    // picks which native library is used.
                    this.iniciarSistemasComerciales(sistema, rutaCarpetaSistema);
                    break;
                case ConsoleKey.F:
                    sistema = @"CONTPAQ I Facturacion";
                    rutaCarpetaSistema = @"C:\Program Files (x86)\Compacw\Facturacion";
                    Console.WriteLine("Selección: ");
                    Console.WriteLine("Sistema: {0}", sistema);
                    Console.WriteLine("Ruta: {0}", rutaCarpetaSistema);
                    Console.WriteLine("Presione cualquier Tecla!!!...");
                    Console.ReadKey();
                    this.iniciarSistemasComerciales(sistema, rutaCarpetaSistema);
                    break;
                case ConsoleKey.C:
                    sistema = @"CONTPAQ I COMERCIAL";
                    rutaCarpetaSistema = @"C:\Program Files (x86)\Compac\COMERCIAL";
                    Console.WriteLine("Selección: ");
                    Console.WriteLine("Sistema: {0}", sistema);
                    Console.WriteLine("Ruta: {0}", rutaCarpetaSistema);
                    Console.WriteLine("Presione cualquier Tecla!!!...");
                    Console.ReadKey();
                    this.iniciarSistemasComerciales(sistema, rutaCarpetaSistema);
                    break;
                case ConsoleKey.B:
                    this.iniciarContabilidadBancos();
                    break;
                case ConsoleKey.Escape:
                    Environment.Exit(0);
                    break;
                default:
                    Console.WriteLine("Opción no válida");
                    Console.ReadKey();
                    // An unknown key re-enters Menu instead of looping, so each invalid key adds a
                    // call level to the stack.
                    this.Menu();
                    break;
            }
        }

        /// <summary>
        /// Starts the SDK of the chosen system. An ordinal, case-sensitive comparison against one
        /// literal decides the wrapper: "CONTPAQ I Facturacion" goes to SDK, and only the exact
        /// COMERCIAL string goes to SDKComercial.
        /// </summary>
        public void iniciarSistemasComerciales(string sistema, string ruta)
        {
            Console.Clear();
            Console.WriteLine("\t=== Iniciar Sesión === [Sistema{0}]", sistema);
            if (sistema != @"CONTPAQ I COMERCIAL")
            {
                // The working directory is set to the install folder before the first call into
                // the native library, which is loaded on its first use.
                SDK.SetCurrentDirectory(ruta);
                SDK.fSetNombrePAQ(sistema);
                Console.WriteLine("Se inicio el SDK: {0}", sistema);
                // Waits for Enter, which keeps the SDK session open until the user confirms, and
                // only then terminates it.
                Console.ReadLine();
                this.cerrarSesion(sistema);
            }
            else
            {
                SDKComercial.SetCurrentDirectory(ruta);
                SDKComercial.fSetNombrePAQ(sistema);
                Console.WriteLine("Se inicio el SDK: {0}", sistema);
                Console.ReadLine();
                this.cerrarSesion(sistema);
            }
        }

        /// <summary>
        /// Uses the same literal test as iniciarSistemasComerciales, so fTerminaSDK is sent to the
        /// same library that received fSetNombrePAQ.
        /// </summary>
        public void cerrarSesion(string sistema)
        {
            if (sistema != @"CONTPAQ I COMERCIAL")
            {
                SDK.fTerminaSDK();
                Console.WriteLine("Se finalizó la sesión: {0}", sistema);
            }
            else
            {
                SDKComercial.fTerminaSDK();
                Console.WriteLine("Se finalizó la sesión: {0}", sistema);
            }
            Console.WriteLine("Presiones cualquier Tecla....");
            Console.ReadLine();
            this.Menu();
        }

        /// <summary>
        /// Each step runs only when the earlier flags show it is needed: connect when
        /// conexionActiva is 0, then sign in when connected but ingresoUsuario is 0. Listing
        /// happens only when both flags are 1. Otherwise the connection is finalized and the method
        /// returns without redrawing the menu.
        /// </summary>
        public void iniciarContabilidadBancos()
        {
            Console.Clear();
            Console.WriteLine("\t=== Sistema CONTABILIDAD/BANCOS ===");


            TSdkSesion tSdkSesion = new TSdkSesion();
            // The initial value is replaced by buscaPrimero before it is read; contador numbers
            // the printed rows from 1.
            int respuesta = 1;
            int contador = 1;

            //1.- Verificar la conexión
            if (tSdkSesion.conexionActiva == 0)
            {
                Console.WriteLine("#1.-Se verifica la conexión");
                tSdkSesion.iniciaConexion();

            }
            if (tSdkSesion.conexionActiva == 1 && tSdkSesion.ingresoUsuario == 0)
            {
                //2.- Verifica Usuario
                Console.WriteLine("#2.- Se verifica Conexión Activa/Ingreso Usuario");
                tSdkSesion.firmaUsuario();
            }

            if (tSdkSesion.conexionActiva == 1 && tSdkSesion.ingresoUsuario == 1)
            {
                //3.- Habilitar los objetos
                Console.WriteLine("3.- Si todo esta activo se procede a utilizar los objetos");

                TSdkListaEmpresas tSdkListaEmpresas = new TSdkListaEmpresas();
                Console.ForegroundColor = ConsoleColor.Red;
                // A non-zero result means a company record is current. With two companies, the
                // output is "#1 name" and "#2 name", and the third call returns 0 to end the loop.
                respuesta = tSdkListaEmpresas.buscaPrimero();
                while (respuesta != 0)
                {
                    Console.WriteLine("#{0} {1}", contador, tSdkListaEmpresas.NombreBDD);
                    contador++;
                    respuesta = tSdkListaEmpresas.buscaSiguiente();
                }
                // The connection is closed after the listing and before returning to the menu, so
                // the next visit opens a fresh session.
                tSdkSesion.finalizaConexion();
                Console.WriteLine("Se finaliza la conexión!!...");
                Console.ReadLine();
                this.Menu();
            }
            else
            {
                tSdkSesion.finalizaConexion();
            }
        }
    }

    /// <summary>
    /// P/Invoke declarations whose string arguments are marshalled with the DllImport default ANSI
    /// character set. For fError, the caller allocates a StringBuilder and passes its capacity as
    /// Longitud.
    /// </summary>
    class SDK
    {

        [DllImport("KERNEL32", EntryPoint = "SetCurrentDirectory")]
        public static extern int SetCurrentDirectory(string pPtrDirActual);

        [DllImport("MGW_SDK.DLL", EntryPoint = "fSetNombrePAQ")]
        public static extern int fSetNombrePAQ(string aNombrePAQ);

        [DllImport("mgw_sdk.dll", EntryPoint = "fAbreEmpresa")]
        public static extern int fAbreEmpresa(string Directorio);

        [DllImport("mgw_sdk.dll", EntryPoint = "fTerminaSDK")]
        public static extern void fTerminaSDK();

        [DllImport("mgw_sdk.dll", EntryPoint = "fCierraEmpresa")]
        public static extern void fCierraEmpresa();

        [DllImport("mgw_sdk.dll" , EntryPoint = "fError")]
        public static extern void fError(int NumeroError, StringBuilder Mensaje, int Longitud);

    }

    /// <summary>
    /// Declares the same entry-point names as SDK but binds them to a different library.
    /// SetCurrentDirectory is repeated so each class can be used on its own.
    /// </summary>
    class SDKComercial
    {

        [DllImport("KERNEL32", EntryPoint = "SetCurrentDirectory")]
        public static extern int SetCurrentDirectory(string pPtrDirActual);

        [DllImport("MGWServicios.DLL", EntryPoint = "fSetNombrePAQ")]
        public static extern int fSetNombrePAQ(string aNombrePAQ);

        [DllImport("MGWServicios.dll", EntryPoint = "fAbreEmpresa")]
        public static extern int fAbreEmpresa(string Directorio);

        [DllImport("MGWServicios.dll", EntryPoint = "fTerminaSDK")]
        public static extern void fTerminaSDK();

        [DllImport("MGWServicios.dll", EntryPoint = "fCierraEmpresa")]
        public static extern void fCierraEmpresa();

        [DllImport("MGWServicios.dll", EntryPoint = "fError")]
        public static extern void fError(int NumeroError, StringBuilder Mensaje, int Longitud);


    }
}
