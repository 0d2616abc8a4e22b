/*
 * Builds and resolves file and folder paths under the user's roaming (and in one case local)
 * application data folder, creating missing directories on the way, and wraps XML serialization,
 * file copy and delete around those paths. Folder names come from resource defaults, which values
 * stored through ConfigAppDomain can override, so the same call can yield different roots
 * depending on what was set in the AppDomain beforehand. The GetFileName family shares one
 * pattern: combine root and name, create each missing folder level, then apply a FileExistsAction
 * to a file already at the result. The serialize, deserialize, delete and rename helpers all route
 * through these resolvers. The last methods edit the host application's library path dictionary
 * through its UIControlledApplication.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SybeMex.Utilities.Properties;
using SybeMex.Utilities.SerializationUtils;

namespace SybeMex.Utilities.AppDomainUtils
{
    /// <summary>
    /// All members are static and keep no state of their own; every shared setting is read on each
    /// call from ConfigAppDomain, so a value set there later changes the paths returned afterwards.
    /// </summary>
    public class ApplicationData
    {
        /// <summary>
        /// Get path to product Ac T4R in applaciton data folder
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="DeleteIfExist"></param>
        /// <returns></returns>
        public static string GetFileName(String FileName, Boolean DeleteIfExist)
        {
            // True maps to Delete and false to None, so this overload never produces an indexed
            // name; an existing file is either removed or returned as is.
            return GetFileName(FileName, DeleteIfExist ? FileExistsAction.Delete : FileExistsAction.None);
        }
        /// <summary>
        /// Get path to product Ac T4R in applaciton data folder
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="DeleteIfExist"></param>
        /// <returns></returns>
        public static string GetFileNameInToolsFolder(String FileName, Boolean DeleteIfExist)
        {
            // Same boolean mapping as GetFileName, but the root is only the product folder,
            // without the sub-product level.
            return GetFileNameInToolsFolder(FileName, DeleteIfExist ? FileExistsAction.Delete : FileExistsAction.None);
        }


        /// <summary>
        /// Resolves AppData\product\subProduct without creating anything; e.g. with product "P" and
        /// sub-product "S" the result is AppData\P\S.
        /// </summary>
        public static string GetApplicationDataAndToolFolder()
        {
            string applicationData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            string applicationDataProduct = Resources.ApplicationData_ProductD21;
            string applicationDataSubProduct = Resources.ApplicationData_SubProductD21;
            // Each name falls back to its resource value only when no AppDomain value is stored
            // under the key, so InitAppDomain must run first for its values to take effect.
            var settingsProduct = ConfigAppDomain.GetValue("ApplicationData_ProductD21", applicationDataProduct);
            var settingsSubProduct = ConfigAppDomain.GetValue("ApplicationData_SubProductD21", applicationDataSubProduct);

            // A value stored under the ApplicationData_SubProductD21_HACK key replaces the
            // sub-product name resolved on the line above; when it is absent the earlier value is
            // kept.
            settingsSubProduct = ConfigAppDomain.GetValue("ApplicationData_SubProductD21_HACK", settingsSubProduct);
            string pt = System.IO.Path.Combine(settingsProduct, settingsSubProduct);

            return System.IO.Path.Combine(applicationData, pt);
        }

        /// <summary>
        /// Appends folderName to the product\sub-product root and, by default, creates it; unlike
        /// the two-argument tool overload below, creation is on unless the caller passes false.
        /// </summary>
        public static string GetFolderInApplicationDataAndToolFolder(string folderName, bool createIfNotExist = true)
        {
            string appdata = ApplicationData.GetApplicationDataAndToolFolder();
            appdata = System.IO.Path.Combine(appdata, folderName);
            if (createIfNotExist && !InputOutputUtilities.DirectoryExists(appdata))
            {
                InputOutputUtilities.CreateDirectory(appdata);
            }
            return appdata;
        }


        /// <summary>
        /// Uses toolName in place of the sub-product level, giving AppData\product\toolName; the
        /// folder is created only when createIfNotExist is true.
        /// </summary>
        public static string GetApplicationDataAndToolFolder(string toolName, bool createIfNotExist = false)
        {
            string applicationData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);

            string applicationDataProduct = Resources.ApplicationData_ProductD21;
            var settingsProduct = ConfigAppDomain.GetValue("ApplicationData_ProductD21", applicationDataProduct);
            string t4rToolName = toolName;
            string pt = System.IO.Path.Combine(settingsProduct, t4rToolName);

            string path = System.IO.Path.Combine(applicationData, pt);

            if (createIfNotExist && !InputOutputUtilities.DirectoryExists(path))
            {
                InputOutputUtilities.CreateDirectory(path);
            }

            return path;
        }


        /// <summary>
        /// Takes both folder names literally: no AppDomain lookup and no directory creation.
        /// </summary>
        public static string GetApplicationDataAndToolFolder(string t4rName, string toolWithVersionName)
        {
            return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), t4rName, toolWithVersionName);
        }


        /// <summary>
        /// Return product folder in Application Data
        /// </summary>
        /// <returns></returns>
        public static string GetApplicationData()
        {
            // Returns AppData\product with the configured override applied; the folder is not
            // created here.
            string applicationData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            string applicationDataProduct = Resources.ApplicationData_ProductD21;
            var settingsProduct = ConfigAppDomain.GetValue("ApplicationData_ProductD21", applicationDataProduct);
            return System.IO.Path.Combine(applicationData, settingsProduct);
        }


        /// <summary>
        /// Get full path to file based on Tools4Revit roaming folder
        /// </summary>
        /// <param name="FileName">file name with / in names, for folders creations</param>
        /// <param name="fileExistsAction">action to perform if file exists</param>
        /// <returns></returns>
        public static string GetFileName(String FileName, FileExistsAction fileExistsAction)
        {
            // The name is normalized before it is combined, so what lands on disk is the prepared
            // form, not necessarily the caller's string.
            FileName = StringUtils.PrepareFileName(FileName);
            string applicationData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            string applicationDataProduct = Resources.ApplicationData_ProductD21;
            string applicationDataSubProduct = Resources.ApplicationData_SubProductD21;
            var settingsProduct = ConfigAppDomain.GetValue("ApplicationData_ProductD21", applicationDataProduct);
            var settingsSubProduct = ConfigAppDomain.GetValue("ApplicationData_SubProductD21", applicationDataSubProduct);
            settingsSubProduct = ConfigAppDomain.GetValue("ApplicationData_SubProductD21_HACK", settingsSubProduct);
            string pathtodevelopement = System.IO.Path.Combine(settingsProduct, settingsSubProduct);

            // FileName may carry subfolders; e.g. "Reports\a.xml" under P\S gives path
            // P\S\Reports\a.xml, then Name "a.xml", the relative folder P\S\Reports and pth
            // AppData\P\S\Reports.
            String path = System.IO.Path.Combine(pathtodevelopement, FileName);

            String Name = System.IO.Path.GetFileName(path);
            pathtodevelopement = System.IO.Path.GetDirectoryName(path);
            string pth = System.IO.Path.Combine(applicationData, pathtodevelopement);


            // Directories are created one level at a time from the AppData root, so any missing
            // parent (product, sub-product or a subfolder from FileName) is created before the
            // file path is returned.
            if (!System.IO.Directory.Exists(pth))
            {
                String[] pthS = pathtodevelopement.Split('\\');
                String pthI = applicationData;
                foreach (string folder in pthS)
                {
                    pthI = System.IO.Path.Combine(pthI, folder);
                    if (!System.IO.Directory.Exists(pthI))
                    {
                        System.IO.Directory.CreateDirectory(pthI);
                    }
                }
            }
            

            String res;
            // The result is only a path; no file is created, and with None an existing file is
            // returned unchanged.
            res = pth + "\\" + Name;


            if (System.IO.File.Exists(res))
            {
                switch (fileExistsAction)
                {
                    case FileExistsAction.Delete:
                        InputOutputUtilities.DeleteFile(res);
                        break;

                    // Tries to delete the existing file first; only if deletion throws (for
                    // example because the file is open) does it fall back to picking a numbered
                    // name.
                    case FileExistsAction.DeleteOrAddIndex:
                        try
                        {
                            System.IO.File.Delete(res);
                        }
                        catch (Exception)
                        {
                            //ok, file used, lets create similar file name
                            int iFileNumber = 1;
                            do
                            {
                                //add number at end
                                String sFile2 = System.IO.Path.GetFileNameWithoutExtension(FileName) + iFileNumber.ToString() + System.IO.Path.GetExtension(FileName);
                                res = System.IO.Path.Combine(pth, sFile2);
                                iFileNumber++;
                            }
                            while (System.IO.File.Exists(res));
                        }
                        break;

                    case FileExistsAction.AddIndex:
                        // Never deletes: the first number whose file does not exist wins, starting
                        // at 1, so the original name is never returned once that file exists.
                        int iFileNumber1 = 1;
                        do
                        {
                            //add number at end
                            String sFile2 = System.IO.Path.GetFileNameWithoutExtension(FileName) + iFileNumber1.ToString() + System.IO.Path.GetExtension(FileName);
                            res = System.IO.Path.Combine(pth, sFile2);
                            iFileNumber1++;
                        }
                        while (System.IO.File.Exists(res));
                        break;
                }
            }

            return res;
        }

        /// <summary>
        /// Get full path to file in specified folder and sub folders in UserLocal folder
        /// </summary>
        /// <param name="Folder">sub folder name (if not exists, created)</param>
        /// <param name="FileName">file name</param>
        /// <param name="fileExistsAction">action to perform if file exists</param>
        /// <returns></returns>
        public static string GetFileNameInUserLocal(String Folder, String FileName, FileExistsAction fileExistsAction)
        {
            // Uses the local, not roaming, application data folder and applies no product names;
            // Folder is taken relative to that root.
            string applicationData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);


            string pth = System.IO.Path.Combine(applicationData, Folder);


            if (!System.IO.Directory.Exists(pth))
            {
                // Every segment of Folder is created, including the last, because Folder names
                // only directories here.
                String[] pthS = Folder.Split('\\');

                String pthI = applicationData;
                for (int i = 0; i <= pthS.Length - 1; i++)
                {
                    pthI = pthI + "\\" + pthS[i];
                    if (!System.IO.Directory.Exists(pthI))
                    {
                        System.IO.Directory.CreateDirectory(pthI);
                    }
                }
            }

            String res;
            // Only Delete is acted on; for None, AddIndex and DeleteOrAddIndex the existing file's
            // path is returned unchanged.
            res = System.IO.Path.Combine(pth, FileName);

            if (System.IO.File.Exists(res))
            {
                if (fileExistsAction == FileExistsAction.Delete)
                {
                    InputOutputUtilities.DeleteFile(res);
                }

            }
            return res;
        }


        /// <summary>
        /// Get full path to file in specified folder
        /// </summary>
        /// <param name="FileName">file name</param>
        /// <param name="Folder">folder</param>
        /// <param name="fileExistsAction">action to perform if file exsits</param>
        /// <returns></returns>
        public static string GetFileNameInFolder(String FileName, String Folder, FileExistsAction fileExistsAction)
        {
            // Folder is used as given, with no application data root, so the result is relative
            // when Folder is relative.
            string pth = Folder;

            if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(pth + "\\" + FileName)))
            {
                // FileName may hold subfolders; the loop stops before the last segment because
                // that segment is the file name, e.g. "sub\a.xml" creates only Folder\sub.
                String[] pthS = FileName.Split('\\');

                if (!String.IsNullOrEmpty(Folder))
                {
                    // Folder itself is created first (when non-empty) so the loop only has to add
                    // the levels taken from FileName.
                    System.IO.Directory.CreateDirectory(Folder);
                }

                String pthI = Folder;
                for (int i = 0; i < pthS.Length - 1; i++)
                {
                    pthI = pthI + "\\" + pthS[i];
                    if (!System.IO.Directory.Exists(pthI))
                    {
                        System.IO.Directory.CreateDirectory(pthI);
                    }
                }
            }

            String res;
            res = pth + "\\" + FileName;

            if (System.IO.File.Exists(res))
            {
                switch (fileExistsAction)
                {
                    case FileExistsAction.Delete:
                        InputOutputUtilities.DeleteFile(res);
                        break;

                    case FileExistsAction.DeleteOrAddIndex:
                        try
                        {
                            System.IO.File.Delete(res);
                        }
                        catch (Exception)
                        {
                            //ok, file used, lets create similar file name
                            int iFileNumber = 1;
                            do
                            {
                                //add number at end
                                String sFile2 = System.IO.Path.ChangeExtension(FileName, null) + iFileNumber.ToString() + System.IO.Path.GetExtension(FileName);
                                res = System.IO.Path.Combine(pth, sFile2);
                                iFileNumber++;
                            }
                            while (System.IO.File.Exists(res));
                        }
                        break;

                    case FileExistsAction.AddIndex:
                        int iFileNumber1 = 1;
                        do
                        {
                            //add number at end
                            String sFile2 = System.IO.Path.ChangeExtension(FileName, null) + iFileNumber1.ToString() + System.IO.Path.GetExtension(FileName);
                            res = System.IO.Path.Combine(pth, sFile2);
                            iFileNumber1++;
                        }
                        while (System.IO.File.Exists(res));
                        break;
                }
            }

            return res;
        }

        /// <summary>
        /// Returns only the product folder name, not a full path, with any AppDomain override
        /// applied.
        /// </summary>
        public static string GetToolNameFolderName()
        {
            string applicationDataProduct = Resources.ApplicationData_ProductD21;
            return ConfigAppDomain.GetValue("ApplicationData_ProductD21", applicationDataProduct);
        }
        /// <summary>
        /// Get full path to folder in specified folder 
        /// </summary>
        /// <param name="FolderName">folder name</param>
        /// <param name="Folder">parent folder</param>
        /// <param name="fileExistsAction">not used</param>
        /// <returns></returns>
        public static String GetFolderNameInFolder(String FolderName, String Folder, FileExistsAction fileExistsAction)
        {
            // fileExistsAction is ignored; the method only ensures Folder\FolderName exists and
            // returns it.
            string pth = System.IO.Path.Combine(Folder, FolderName);

            if (!System.IO.Directory.Exists(pth))
            {
                // Each level of FolderName is created in turn under Folder, so nested names such
                // as "a\b" work.
                String[] pthS = FolderName.Split('\\');

                String pthI = Folder;
                for (int i = 0; i <= pthS.Length - 1; i++)
                {
                    pthI = pthI + "\\" + pthS[i];
                    if (!System.IO.Directory.Exists(pthI))
                    {
                        System.IO.Directory.CreateDirectory(pthI);
                    }
                }
            }

            return pth;
        }



        /// <summary>
        /// Get full path to file in Tools4Revit ApplicationData folder
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public static String GetFileNameInToolsFolder(String FileName, FileExistsAction fileExistsAction)
        {
            string applicationData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            string applicationDataProduct = Resources.ApplicationData_ProductD21;
            var settingsProduct = ConfigAppDomain.GetValue("ApplicationData_ProductD21", applicationDataProduct);

            // Root is AppData\product only; unlike GetFileName, FileName is neither prepared nor
            // split into subfolders, so only the product path is created.
            string pth = System.IO.Path.Combine(applicationData, settingsProduct);


            if (!System.IO.Directory.Exists(pth))
            {
                String[] pthS = settingsProduct.Split('\\');

                String pthI = applicationData;
                for (int i = 0; i <= pthS.Length - 1; i++)
                {
                    pthI = pthI + "\\" + pthS[i];
                    if (!System.IO.Directory.Exists(pthI))
                    {
                        System.IO.Directory.CreateDirectory(pthI);
                    }
                }
            }

            String res;
            // Same existing-file handling as GetFileName, with indexed names placed directly in
            // the product folder.
            res = pth + "\\" + FileName;

            if (System.IO.File.Exists(res))
            {
                switch (fileExistsAction)
                {
                    case FileExistsAction.Delete:
                        InputOutputUtilities.DeleteFile(res);
                        break;

                    case FileExistsAction.DeleteOrAddIndex:
                        try
                        {
                            System.IO.File.Delete(res);
                        }
                        catch (Exception)
                        {
                            //ok, file used, lets create similar file name
                            int iFileNumber = 1;
                            do
                            {
                                //add number at end
                                String sFile2 = System.IO.Path.GetFileNameWithoutExtension(FileName) + iFileNumber.ToString() + System.IO.Path.GetExtension(FileName);
                                res = System.IO.Path.Combine(pth, sFile2);
                                iFileNumber++;
                            }
                            while (System.IO.File.Exists(res));
                        }
                        break;

                    case FileExistsAction.AddIndex:
                        int iFileNumber1 = 1;
                        do
                        {
                            //add number at end
                            String sFile2 = System.IO.Path.GetFileNameWithoutExtension(FileName) + iFileNumber1.ToString() + System.IO.Path.GetExtension(FileName);
                            res = System.IO.Path.Combine(pth, sFile2);
                            iFileNumber1++;
                        }
                        while (System.IO.File.Exists(res));
                        break;
                }

            }
            return res;
        }

        /// <summary>
        /// Chooses what the path resolvers do when the target file already exists; None returns the
        /// path untouched.
        /// </summary>
        public enum FileExistsAction
        {
            None = 0,
            Delete = 1,
            DeleteOrAddIndex = 2,
            AddIndex = 3
        }

        #region Serialize File

        public static void SerializeXml(Object oSerializationObject, String sFileName)
        {
            // Resolving with true deletes any existing file at the path before the serializer
            // writes the new one.
            string file = GetFileName(sFileName, true);
            Serializer.SerializeXml(oSerializationObject, file);
        }

        /// <summary>
        /// Uses the caller's product and sub-product names directly, bypassing resources and
        /// ConfigAppDomain, and creates AppData\product\subProduct level by level.
        /// </summary>
        public static void SerializeXml(Object oSerializationObject, string sFileName, string productFolder, string subProductFolder)
        {
            string pathtodevelopement = System.IO.Path.Combine(productFolder, subProductFolder);
            String applicationData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            String pth = System.IO.Path.Combine(applicationData, pathtodevelopement);
            if (!System.IO.Directory.Exists(pth))
            {
                String[] pthS = pathtodevelopement.Split('\\');
                String pthI = applicationData;
                for (int i = 0; i <= pthS.Length - 1; i++)
                {
                    pthI = pthI + "\\" + pthS[i];
                    if (!System.IO.Directory.Exists(pthI))
                    {
                        System.IO.Directory.CreateDirectory(pthI);
                    }
                }
            }

            // Any existing file is deleted before writing, since GetFullPath is called with
            // Delete.
            var file = GetFullPath(pth, sFileName, FileExistsAction.Delete);
            Serializer.SerializeXml(oSerializationObject, file);
        }

        public static void DeleteFile(String sFileName)
        {
            // GetFileName with true already deletes an existing file while resolving the path; the
            // following call then targets the same path.
            var file = GetFileName(sFileName, true);
            InputOutputUtilities.DeleteFile(file);
        }
        #endregion

        #region Deserialize File
        public static Object DeserializeXml(Type oSerializationClass, String sFileName)
        {
            // Passing false keeps an existing file; a missing file yields null without calling the
            // serializer, though the folders along the path are still created.
            String file = GetFileName(sFileName, false);
            if (File.Exists(file))
            {
                return Serializer.DeserializeXml(oSerializationClass, file, false, false);
            }
            else
            {
                return null;
            }
        }

        public static Object DeserializeXml(Type oSerializationClass, string sFileName, string productFolder, string subProductFolder)
        {
            var pathtodevelopement = System.IO.Path.Combine(productFolder, subProductFolder);
            var pth = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), pathtodevelopement);
            // With None the path is returned unchanged and no directories are created, so a
            // missing folder simply gives null.
            var file = GetFullPath(pth, sFileName, FileExistsAction.None);
            if (File.Exists(file))
            {
                return Serializer.DeserializeXml(oSerializationClass, file, false, false);
            }
            else
            {
                return null;
            }
        }

        public static string GetFilePath(string sFileName, string productFolder, string subProductFolder)
        {
            var pathtodevelopement = Path.Combine(productFolder, subProductFolder);
            var pth = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), pathtodevelopement);
            // Path only; nothing is created or deleted.
            return GetFullPath(pth, sFileName, FileExistsAction.None);
        }
        #endregion


        /// <summary>
        /// Shared existing-file logic without any directory creation; the caller must make sure
        /// folder exists. E.g. folder "C:\x", FileName "a.xml", AddIndex with a.xml present gives
        /// C:\x\a1.xml.
        /// </summary>
        public static string GetFullPath(string folder, String FileName, FileExistsAction fileExistsAction)
        {
            string res;
            res = folder + "\\" + FileName;

            if (File.Exists(res))
            {
                switch (fileExistsAction)
                {
                    case FileExistsAction.Delete:
                        InputOutputUtilities.DeleteFile(res);
                        break;

                    case FileExistsAction.DeleteOrAddIndex:
                        try
                        {
                            File.Delete(res);
                        }
                        catch (Exception)
                        {
                            //ok, file used, lets create similar file name
                            int iFileNumber = 1;
                            do
                            {
                                //add number at end
                                String sFile2 = Path.GetFileNameWithoutExtension(FileName) + iFileNumber.ToString() + Path.GetExtension(FileName);
                                res = Path.Combine(folder, sFile2);
                                iFileNumber++;
                            }
                            while (File.Exists(res));
                        }
                        break;

                    case FileExistsAction.AddIndex:
                        int iFileNumber1 = 1;
                        do
                        {
                            //add number at end
                            String sFile2 = Path.GetFileNameWithoutExtension(FileName) + iFileNumber1.ToString() + Path.GetExtension(FileName);
                            res = Path.Combine(folder, sFile2);
                            iFileNumber1++;
                        }
                        while (File.Exists(res));
                        break;
                }
            }

            return res;
        }

        /// <summary>
        /// Probes by writing and deleting a test file; it reads the resource names directly, so
        /// AppDomain overrides of the product folders do not affect which folder is tested.
        /// </summary>
        public static bool CheckWritePermissionsInApplicationDataFolder()
        {
            var applicationData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
            string applicationDataProduct = Resources.ApplicationData_ProductD21;
            string applicationDataSubProduct = Resources.ApplicationData_SubProductD21;

            var pathtodevelopement = System.IO.Path.Combine(applicationDataProduct, applicationDataSubProduct);
            var pth = System.IO.Path.Combine(applicationData, pathtodevelopement);
            String res;
            res = pth + "\\test_Permissions.txt";

            // If the product\sub-product folder does not exist yet, the AppData root itself is
            // tested instead.
            if (System.IO.Directory.Exists(pth))
            {
                try
                {
                    // FileMode.Create overwrites any leftover test file, and the file is deleted
                    // right after so the probe leaves nothing behind when it succeeds.
                    using (StreamWriter sw = new StreamWriter(new FileStream(res, FileMode.Create)))
                    {
                        sw.WriteLine("some text");
                    }
                    System.IO.File.Delete(res);
                }
                catch (UnauthorizedAccessException)
                {
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }

            }
            else
            {
                res = applicationData + "\\test_Permissions.txt";
                try
                {
                    using (StreamWriter sw = new StreamWriter(new FileStream(res, FileMode.Create)))
                    {
                        sw.WriteLine("sometext");
                    }
                    System.IO.File.Delete(res);
                }
                catch (UnauthorizedAccessException)
                {
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Tests the given folder; a folder that does not exist returns true without any write
        /// attempt.
        /// </summary>
        public static bool CheckWritePermissionsInApplicationDataFolder(string folder)
        {
            String res;
            res = folder + "\\test_Permissions.txt";

            if (System.IO.Directory.Exists(folder))
            {
                try
                {
                    using (StreamWriter sw = new StreamWriter(new FileStream(res, FileMode.Create)))
                    {
                        sw.WriteLine("some text");
                    }
                    System.IO.File.Delete(res);
                }
                catch (UnauthorizedAccessException)
                {
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }

            }
            return true;
        }

        /// <summary>
        /// With catchExceptions, any exception, including a missing folder or a malformed file,
        /// returns null; without it, the exception reaches the caller.
        /// </summary>
        public static Object DeserializeXml(Type oSerializationClass, String sFileName, Boolean catchExceptions)
        {
            try
            {
                String file = GetFileName(sFileName, false);
                if (File.Exists(file))
                {
                    return Serializer.DeserializeXml(oSerializationClass, file, false, false);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception) when (catchExceptions)
            {
                return null;
            }
        }

        /// <summary>
        /// Takes a full path, so no folders are resolved or created; the last flag is passed
        /// through to the serializer.
        /// </summary>
        public static Object DeserializeXmlFromPath(Type oSerializationClass, String fullPath, Boolean useCanDeserializeToCheck = false)
        {
            if (File.Exists(fullPath))
            {
                return Serializer.DeserializeXml(oSerializationClass, fullPath, false, useCanDeserializeToCheck);
            }
            else
            {
                return null;
            }
        }

        public static string GetFilePath(string sFileName)
        {
            // Resolves without deleting, but still creates any missing folders along the path.
            return  GetFileName(sFileName, false);
        }

        public static void RenameFile(String pathOld, String pathNew)
        {
            try
            {
                // The old path is resolved without deleting; the new one with deletion, so an
                // existing target is removed and File.Copy, which does not overwrite, can succeed.
                string fileOld = GetFileName(pathOld, false);
                string fileNew = GetFileName(pathNew, true);
                // Copy then delete rather than move; every exception is swallowed, so a failed
                // copy leaves the old file in place and the caller is not told.
                System.IO.File.Copy(fileOld, fileNew);
                System.IO.File.Delete(fileOld);
            }
            catch (Exception)
            {
            }
        }

        public static void SerializeXmlWithPath(object oSerializationObject, string fullPath)
        {
            // Writes to the exact path given, with no folder creation or existing-file handling
            // here.
            Serializer.SerializeXml(oSerializationObject, fullPath);
        }

        public static string GetFolderPath(string productFolder, string subProductFolder)
        {
            var pathtodevelopement = System.IO.Path.Combine(productFolder, subProductFolder);
            // Combines without AppDomain lookup or directory creation.
            return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), pathtodevelopement);
        }

        public static void DeleteFileByFullPath(string fullPath)
        {
            try
            {
                // Errors such as a locked file are swallowed; File.Delete does not throw for a
                // missing file.
                System.IO.File.Delete(fullPath);
            }            
            catch (Exception)
            {
            }
        }

        public static string CopyFile2IsolatedStorage(string sourceFullFileName, string destinationFileName)
        {
            // The destination is resolved under the product\sub-product folder with deletion, so
            // an older copy is removed first.
            string destFullFileName = GetFileName(destinationFileName, true);
            try
            {
                System.IO.File.Copy(sourceFullFileName, destFullFileName);
                return destFullFileName;
            }
            catch
            {
            }
            // An empty string, not null, signals that the copy failed.
            return String.Empty;
        }


        public static void SetLibraryPaths(Autodesk.Revit.UI.UIControlledApplication application, string displayName, string libraryPath)
        {
            // Entries under displayName and its "T4B " and "T4R " forms are removed first, so the
            // loop below normally finds no match and the method goes on to add the entry.
            RemoveFromLibraryPath(application, displayName);

            IDictionary<string, string> globalLibraryPaths = application.ControlledApplication.GetLibraryPaths();
            // The stored key is always the "T4B " prefixed form of displayName.
            displayName = "T4B "+ displayName;
            foreach (KeyValuePair<string, string> setItem in globalLibraryPaths)
            {
                if (setItem.Key.Equals(displayName))
                {
                    if (!setItem.Value.Equals(libraryPath))
                    {
                        // The enumeration is left right after the dictionary changes, through the
                        // return below, so the foreach never advances over the modified
                        // collection.
                        globalLibraryPaths.Remove(setItem);
                        globalLibraryPaths.Add(displayName, libraryPath);
                        application.ControlledApplication.SetLibraryPaths(globalLibraryPaths);
                    }
                    return;
                }
            }

            // Adds the entry and writes the whole dictionary back; the host only sees changes
            // passed through SetLibraryPaths.
            globalLibraryPaths.Add(displayName, libraryPath);
            application.ControlledApplication.SetLibraryPaths(globalLibraryPaths);
        }

        public static void RemoveLibraryPath(Autodesk.Revit.UI.UIControlledApplication application, string displayName, string libraryPath)
        {
        }

        /// <summary>
        /// Removes displayName in three forms: bare, "T4B " prefixed and "T4R " prefixed, writing
        /// the dictionary back only when at least one was found.
        /// </summary>
        public static void RemoveFromLibraryPath(Autodesk.Revit.UI.UIControlledApplication application, string displayName)
        {
            try
            {
                IDictionary<string, string> globalLibraryPaths = application.ControlledApplication.GetLibraryPaths();

                var t = "T4B " + displayName;
                bool isChanged = false;
                if (globalLibraryPaths.ContainsKey(displayName))
                {
                    globalLibraryPaths.Remove(displayName);
                    isChanged = true;
                }
                if (globalLibraryPaths.ContainsKey(t))
                {
                    globalLibraryPaths.Remove(t);
                    isChanged = true;
                }

                t = "T4R " + displayName;
                if (globalLibraryPaths.ContainsKey(t))
                {
                    globalLibraryPaths.Remove(t);
                    isChanged = true;
                }

                if (isChanged)
                {
                    application.ControlledApplication.SetLibraryPaths(globalLibraryPaths);
                }
            }
            catch 
            {
            }
        }
    }

}
