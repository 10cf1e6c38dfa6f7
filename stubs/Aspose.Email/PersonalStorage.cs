// Stand-in for Aspose.Email's PST/OST reading (a paid library that no registry here serves).
// It reads the folder tree of a real PST/OST file through Debian's libpff (package libpff1).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Aspose.Email.Storage.Pst
{
    public class PersonalStorage
    {
        public FolderInfo RootFolder { get; private set; }

        /// <summary>
        /// Opens the file with libpff, reads its whole folder tree and closes it again; throws
        /// when libpff can't open or read it.
        /// </summary>
        public static PersonalStorage FromFile(string path, bool writable)
        {
            // The writable argument is ignored. The file is always opened read-only and closed
            // again before FromFile returns, so RootFolder holds the tree as read at that moment.
            // Aspose.Email's PersonalStorage instead stays open until it is disposed, and opening
            // it writable allows changes to the file.
            IntPtr file = IntPtr.Zero, root = IntPtr.Zero, error = IntPtr.Zero;
            try
            {
                Check(LibPff.libpff_file_initialize(ref file, ref error), error, path);
                Check(LibPff.libpff_file_open(file, path, LibPff.OpenRead, ref error), error, path);
                Check(LibPff.libpff_file_get_root_folder(file, ref root, ref error), error, path);
                return new PersonalStorage { RootFolder = FolderInfo.Read(root, path) };
            }
            finally
            {
                LibPff.libpff_item_free(ref root, ref error);
                LibPff.libpff_file_close(file, ref error);
                LibPff.libpff_file_free(ref file, ref error);
                LibPff.libpff_error_free(ref error);
            }
        }

        internal static void Check(int result, IntPtr error, string path)
        {
            if (result == 1)
                return;
            var text = new StringBuilder(512);
            if (error != IntPtr.Zero)
                LibPff.libpff_error_sprint(error, text, (UIntPtr)text.Capacity);
            throw new IOException("libpff can't read " + path + ": " + text);
        }
    }

    public class FolderInfo
    {
        private readonly List<FolderInfo> subFolders = new List<FolderInfo>();

        public string DisplayName { get; private set; }

        public int ContentCount { get; private set; }

        public bool HasSubFolders
        {
            get { return subFolders.Count > 0; }
        }

        public List<FolderInfo> GetSubFolders()
        {
            return subFolders;
        }

        internal static FolderInfo Read(IntPtr folder, string path)
        {
            IntPtr error = IntPtr.Zero;
            try
            {
                var info = new FolderInfo { DisplayName = "" };
                UIntPtr size;
                if (LibPff.libpff_folder_get_utf8_name_size(folder, out size, ref error) == 1 && (ulong)size > 1)
                {
                    var name = new byte[(ulong)size];
                    PersonalStorage.Check(LibPff.libpff_folder_get_utf8_name(folder, name, size, ref error), error, path);
                    info.DisplayName = Encoding.UTF8.GetString(name, 0, name.Length - 1);
                }
                int count;
                PersonalStorage.Check(LibPff.libpff_folder_get_number_of_sub_messages(folder, out count, ref error), error, path);
                info.ContentCount = count;
                PersonalStorage.Check(LibPff.libpff_folder_get_number_of_sub_folders(folder, out count, ref error), error, path);
                for (int i = 0; i < count; i++)
                {
                    IntPtr sub = IntPtr.Zero;
                    try
                    {
                        PersonalStorage.Check(LibPff.libpff_folder_get_sub_folder(folder, i, ref sub, ref error), error, path);
                        info.subFolders.Add(Read(sub, path));
                    }
                    finally
                    {
                        LibPff.libpff_item_free(ref sub, ref error);
                    }
                }
                return info;
            }
            finally
            {
                LibPff.libpff_error_free(ref error);
            }
        }
    }

    /// <summary>The C functions of libpff.so.1 that the reading above calls.</summary>
    internal static class LibPff
    {
        private const string Lib = "libpff.so.1";
        internal const int OpenRead = 1;

        [DllImport(Lib)] internal static extern int libpff_file_initialize(ref IntPtr file, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_file_open(IntPtr file, [MarshalAs(UnmanagedType.LPUTF8Str)] string filename, int accessFlags, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_file_get_root_folder(IntPtr file, ref IntPtr rootFolder, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_file_close(IntPtr file, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_file_free(ref IntPtr file, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_item_free(ref IntPtr item, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_folder_get_utf8_name_size(IntPtr folder, out UIntPtr size, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_folder_get_utf8_name(IntPtr folder, byte[] name, UIntPtr size, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_folder_get_number_of_sub_messages(IntPtr folder, out int count, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_folder_get_number_of_sub_folders(IntPtr folder, out int count, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_folder_get_sub_folder(IntPtr folder, int index, ref IntPtr subFolder, ref IntPtr error);
        [DllImport(Lib)] internal static extern int libpff_error_sprint(IntPtr error, StringBuilder text, UIntPtr size);
        [DllImport(Lib)] internal static extern void libpff_error_free(ref IntPtr error);
    }
}
