/*
 * Runs the built console program end to end in a pseudo-terminal and checks what it prints and its
 * exit code. Ejecutar copies the program folder into a fresh temporary folder, can write a company
 * list there, feeds the keys, returns the output and deletes the copy. EnOrden checks that
 * fragments appear in sequence. Every test ends its keys with Esc and expects exit code 0.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Xunit;

namespace ConexionSistemas.Tests
{
    public class MenuTests
    {
        const string Menu = "MENU PRINCIPAL";
        const string Esc = "\u001b";

        /// <summary>
        /// Starts a copy of the built program in a pseudo-terminal, writes the keys to it and
        /// returns its exit code and what it printed. With empresas, the copy gets its own
        /// ListaEmpresas.txt.
        /// </summary>
        static (int codigo, string salida) Ejecutar(string teclas, string[] empresas = null)
        {
            // Single throws unless exactly one CarpetaPrograma metadata attribute is present.
            string origen = typeof(MenuTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                .Single(a => a.Key == "CarpetaPrograma").Value;
            // A new GUID per run keeps each test's ListaEmpresas.txt apart from the others.
            string carpeta = Path.Combine(Path.GetTempPath(), "ConexionSistemas-" + Guid.NewGuid());
            Process.Start("cp", new[] { "-a", origen, carpeta }).WaitForExit();
            try
            {
                // Without empresas, the copy keeps whatever ListaEmpresas.txt came with the built
                // folder.
                if (empresas != null)
                {
                    File.WriteAllLines(Path.Combine(carpeta, "ListaEmpresas.txt"), empresas);
                }
                // script runs the command in a pseudo-terminal: -q drops its own messages, -e
                // passes on the program's exit code, -c gives the command and /dev/null discards
                // the typescript.
                var inicio = new ProcessStartInfo("script")
                {
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    StandardOutputEncoding = Encoding.UTF8,
                };
                inicio.ArgumentList.Add("-qec");
                inicio.ArgumentList.Add("dotnet \"" + Path.Combine(carpeta, "ConexionSistemas.dll") + "\"");
                inicio.ArgumentList.Add("/dev/null");
                using var proceso = Process.Start(inicio);
                // Reading starts before the keys are written, so output is drained while the
                // program runs.
                var lectura = proceso.StandardOutput.ReadToEndAsync();
                proceso.StandardInput.Write(teclas);
                proceso.StandardInput.Flush();
                // After 60 seconds the whole process tree is killed, so a program left waiting for
                // keys cannot hang the run.
                if (!proceso.WaitForExit(60000))
                {
                    proceso.Kill(true);
                }
                proceso.StandardInput.Close();
                return (proceso.ExitCode, lectura.Result);
            }
            finally
            {
                Directory.Delete(carpeta, true);
            }
        }

        /// <summary>
        /// Each search starts after the previous match, so a repeated fragment must occur twice, as
        /// Menu does in the first test.
        /// </summary>
        static void EnOrden(string salida, params string[] partes)
        {
            int desde = 0;
            foreach (string parte in partes)
            {
                int posicion = salida.IndexOf(parte, desde, StringComparison.Ordinal);
                Assert.True(posicion >= 0, "Falta \"" + parte + "\" en orden en:\n" + salida);
                desde = posicion + parte.Length;
            }
        }

        [Fact]
        public void TeclaNoReconocidaMuestraElMensajeYElMenuYEscSale()
        {
            var (codigo, salida) = Ejecutar("xy" + Esc);
            EnOrden(salida, Menu, "Opción no válida", Menu);
            Assert.Equal(0, codigo);
        }

        [Fact]
        public void AdminPaqAbreYCierraLaSesionDeMgwSdk()
        {
            var (codigo, salida) = Ejecutar("ak\r\r" + Esc);
            EnOrden(salida, "Se inicio el SDK: AdminPAQ", "Se finalizó la sesión: AdminPAQ", Menu);
            Assert.Equal(0, codigo);
        }

        [Fact]
        public void ComercialAbreYCierraLaSesionDeMgwServicios()
        {
            var (codigo, salida) = Ejecutar("ck\r\r" + Esc);
            EnOrden(salida, "Se inicio el SDK: CONTPAQ I COMERCIAL", "Se finalizó la sesión: CONTPAQ I COMERCIAL", Menu);
            Assert.Equal(0, codigo);
        }

        [Fact]
        public void ContabilidadBancosListaCadaEmpresaUnaVez()
        {
            // With three names the cursor gives 0 after E3, so no "#4" should appear.
            var (codigo, salida) = Ejecutar("b\r" + Esc, new[] { "E1", "E2", "E3" });
            EnOrden(salida, "#1 E1", "#2 E2", "#3 E3", "Se finaliza la conexión!!...", Menu);
            Assert.DoesNotContain("#4", salida);
            Assert.Equal(0, codigo);
        }

        [Fact]
        public void ContabilidadBancosSinEmpresasNoListaNinguna()
        {
            // With no names, buscaPrimero returns 0 at once, yet the closing message is still
            // expected.
            var (codigo, salida) = Ejecutar("b\r" + Esc, new string[0]);
            Assert.DoesNotContain("#1 ", salida);
            EnOrden(salida, "Se finaliza la conexión!!...", Menu);
            Assert.Equal(0, codigo);
        }
    }
}
