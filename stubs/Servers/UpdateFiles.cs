// A plain stand-in of the game's servers: packs the hot-update files that the HTTP side serves.
// Each folder update-src/<bundle>/ becomes the file update/Res/<bundle>, in the engine stand-in's bundle
// format: a zip archive whose entries are the bundle's assets (entry name = asset file name). The bundle
// "Res" is the manifest: one entry "AssetBundleManifest", the other bundles' names, one a line.
// update/MD5.txt lists every file of update/Res as "/<file>|<lowercase hex md5>", one a line, as HotFix reads it.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace Servers
{
    public static class UpdateFiles
    {
        public const string ManifestBundle = "Res";

        // A fixed entry time keeps a bundle's bytes, and so its MD5, the same while its files are the same.
        static readonly DateTimeOffset EntryTime = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);

        public static void Pack(string srcDir, string updateDir)
        {
            if (Directory.Exists(updateDir))
            {
                Directory.Delete(updateDir, true);
            }
            string resDir = Path.Combine(updateDir, "Res");
            Directory.CreateDirectory(resDir);

            List<string> bundles = new List<string>();
            if (Directory.Exists(srcDir))
            {
                string[] dirs = Directory.GetDirectories(srcDir);
                Array.Sort(dirs, StringComparer.Ordinal);
                foreach (string dir in dirs)
                {
                    // Unity's bundle names are lower case.
                    string name = Path.GetFileName(dir).ToLowerInvariant();
                    string[] files = Directory.GetFiles(dir);
                    if (files.Length == 0 || name == ManifestBundle.ToLowerInvariant())
                    {
                        continue;
                    }
                    Array.Sort(files, StringComparer.Ordinal);
                    WriteBundle(Path.Combine(resDir, name), files);
                    bundles.Add(name);
                }
            }

            using (ZipArchive zip = ZipFile.Open(Path.Combine(resDir, ManifestBundle), ZipArchiveMode.Create))
            {
                StringBuilder manifest = new StringBuilder();
                foreach (string name in bundles)
                {
                    manifest.Append(name).Append('\n');
                }
                WriteEntry(zip, "AssetBundleManifest", Encoding.UTF8.GetBytes(manifest.ToString()));
            }

            StringBuilder md5Txt = new StringBuilder();
            md5Txt.Append('/').Append(ManifestBundle).Append('|').Append(Md5(Path.Combine(resDir, ManifestBundle))).Append('\n');
            foreach (string name in bundles)
            {
                md5Txt.Append('/').Append(name).Append('|').Append(Md5(Path.Combine(resDir, name))).Append('\n');
            }
            File.WriteAllText(Path.Combine(updateDir, "MD5.txt"), md5Txt.ToString());
        }

        static void WriteBundle(string path, string[] files)
        {
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                foreach (string file in files)
                {
                    WriteEntry(zip, Path.GetFileName(file), File.ReadAllBytes(file));
                }
            }
        }

        static void WriteEntry(ZipArchive zip, string name, byte[] data)
        {
            ZipArchiveEntry entry = zip.CreateEntry(name, CompressionLevel.Optimal);
            entry.LastWriteTime = EntryTime;
            using (Stream s = entry.Open())
            {
                s.Write(data, 0, data.Length);
            }
        }

        /// <summary>Lowercase hex MD5 of a file, as HotFix.md5file computes it.</summary>
        public static string Md5(string path)
        {
            byte[] hash = MD5.HashData(File.ReadAllBytes(path));
            return Convert.ToHexStringLower(hash);
        }
    }
}
