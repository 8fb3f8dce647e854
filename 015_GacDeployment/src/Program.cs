using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.EnterpriseServices.Internal;

namespace GacDeployment
{
    class Program
    {
        static void Main(string[] args)
        {
            //Parameters
            String assemblyPath = args[1] + @"\";
            String assemblyName = args[2];
            try
            {
                // Publish the Component to the Windows Global Assembly Cache
                if (args[0] == "install")
                {
                    Publish publish = new System.EnterpriseServices.Internal.Publish();
                    publish.GacInstall(assemblyPath + assemblyName);
                    Console.WriteLine("Assembly {0} successfully added to Global Assembly Cache!", assemblyName);

                }
                else if (args[0] == "uninstall")
                {
                    UninstallAssembly(assemblyName);
                    
                    Console.WriteLine("Assembly {0} successfully removed!", assemblyName);
                }
                else
                {
                    Console.WriteLine("Command {0} is unknown", args[0]);
                }

            }
            catch (Exception e)
            {
                // Only the message is written, with no newline, and the exit code is set to signal failure.
                Console.Write(e.Message);
                Environment.ExitCode = 1;
            }
        }

        /// <summary>
        /// Copies the assembly from the GAC folder to the current directory and
        /// removes it from the GAC afterwards.
        /// </summary>
        /// <param name="assemblyName">Name of the Assembly</param>
        private static void UninstallAssembly(string assemblyName)
        {
            
            Publish publish = new System.EnterpriseServices.Internal.Publish();
            string gacRootPath = System.IO.Path.Combine(GetWindowsFolder(), "assembly");
            string currentDirectory = System.IO.Directory.GetCurrentDirectory();

            System.IO.DirectoryInfo gacRootDir = new System.IO.DirectoryInfo(gacRootPath);

            // Searches every subfolder under the Windows assembly folder. The file name must match
            // exactly and the full path must contain "GAC", as in GAC_MSIL.
            IEnumerable<FileInfo> dlls = from file in gacRootDir.GetFiles("*.dll", System.IO.SearchOption.AllDirectories)
                                         where file.Name == assemblyName && file.FullName.Contains("GAC")
                                         select file;

            Console.WriteLine("Found Assembly {0}", dlls.ElementAt(0).FullName);
            
            if (dlls.Count() != 1)
            {
                throw new InvalidOperationException(String.Format("No or more than one occurence of Assembly {0} was found.", assemblyName));
            }

            // GacRemove takes a file path, so the cached file is copied into the working folder
            // under the same name to supply one. File.Copy does not overwrite, so an existing file
            // of that name there makes it throw.
            System.IO.File.Copy(dlls.ElementAt(0).FullName, System.IO.Path.Combine(currentDirectory, assemblyName));

            publish.GacRemove(System.IO.Path.Combine(currentDirectory, assemblyName));
            // Removes the temporary copy once it is unregistered.
            System.IO.File.Delete(System.IO.Path.Combine(currentDirectory, assemblyName));
        }

        /// <summary>
        /// Returns the path of the Windows directory.
        /// </summary>
        /// <returns>The absolut path to the Windows Folder</returns>
        private static string GetWindowsFolder()
        {
            string systemPath = Environment.GetFolderPath(Environment.SpecialFolder.System);
            DirectoryInfo systemDirectory = new DirectoryInfo(systemPath);
            //Get Windows Path
            string windowsPath = systemDirectory.Parent.FullName;
            return windowsPath;
        }
    }
}
