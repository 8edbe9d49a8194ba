/*
 * Static helpers for launch arguments and folder handling: two properties scan the process command
 * line, and two recursive methods delete or copy a directory tree.
 */
using UnityEngine;
using System;
using System.IO;

public class Function
{
    public static string projectName
    {
        get
        {
            string[] data = Environment.GetCommandLineArgs();
            foreach (string item in data)
            {
                // The first argument that starts with project is split on '-' and its second piece
                // is returned, e.g. project-demo gives demo; with no such argument the name is
                // test.
                if (item.StartsWith("project"))
                    return item.Split("-"[0])[1];
            }
            return "test";
        }
    }

    public static bool isDebug
    {
        get
        {
            string[] data = Environment.GetCommandLineArgs();
            foreach (string item in data)
            {
                // Any argument that merely starts with debug turns the flag on, such as debug or
                // debug-1.
                if (item.StartsWith("debug"))
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// 删除文件夹
    /// </summary>
    /// <param name="dir"></param>
    public static void DeleteFolder(string dir)
    {
        // Removes everything inside dir but leaves dir itself in place; non-empty subfolders are
        // emptied recursively first because Directory.Delete without the recursive flag needs an
        // empty folder.
        foreach (string d in Directory.GetFileSystemEntries(dir))
        {
            if (File.Exists(d))
            {
                FileInfo fi = new FileInfo(d);
                // Read-only files are reset to Normal first, since File.Delete refuses them.
                if (fi.Attributes.ToString().IndexOf("ReadOnly") != -1)
                    fi.Attributes = FileAttributes.Normal;
                File.Delete(d);   //直接删除其中的文件
            }
            else
            {
                DirectoryInfo subDir = new DirectoryInfo(d);
                if (subDir.GetFileSystemInfos().Length != 0)
                {
                    DeleteFolder(subDir.FullName);////递归删除子文件夹
                }
                Directory.Delete(d);
            }
        }
    }

    public static void CopyDirectory(string sourcePath, string destinationPath)
    {
        DirectoryInfo info = new DirectoryInfo(sourcePath);
        Directory.CreateDirectory(destinationPath);
        foreach (FileSystemInfo fsi in info.GetFileSystemInfos())
        {
            String destName = Path.Combine(destinationPath, fsi.Name);

            // File.Copy here does not overwrite, so copying into a folder that already holds a
            // file of the same name throws.
            if (fsi is System.IO.FileInfo)          //如果是文件，复制文件
                File.Copy(fsi.FullName, destName);
            else                                    //如果是文件夹，新建文件夹，递归复制
            {
                Directory.CreateDirectory(destName);
                CopyDirectory(fsi.FullName, destName);
            }
        }
    }
}
