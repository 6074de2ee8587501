// Stand-in for the Java classes that the Android platform hands to the app: Java.Lang.Object,
// Java.IO.File, and Java.Util.Zip, which reads with System.IO.Compression.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Java.Lang
{
    public class Object
    {
        readonly string text;

        Object(string text) { this.text = text; }

        public static implicit operator Object(string text) => new Object(text);

        public override string ToString() => text;
    }
}

namespace Java.IO
{
    public class File
    {
        public File(string path) { AbsolutePath = path; }

        public string AbsolutePath { get; }
    }
}

namespace Java.Util.Zip
{
    public class ZipEntry
    {
        public ZipEntry(string name) { Name = name; }

        public string Name { get; }
    }

    public class ZipInputStream : IDisposable
    {
        readonly ZipArchive archive;
        readonly IEnumerator<ZipArchiveEntry> entries;
        Stream current;

        public ZipInputStream(Stream input)
        {
            archive = new ZipArchive(input, ZipArchiveMode.Read);
            entries = archive.Entries.GetEnumerator();
        }

        /// <summary>The next entry, ready to be read, or null after the last.</summary>
        public ZipEntry NextEntry
        {
            get
            {
                current?.Dispose();
                current = null;
                if (!entries.MoveNext()) return null;
                current = entries.Current.Open();
                return new ZipEntry(entries.Current.FullName);
            }
        }

        /// <summary>Reads from the current entry; -1 at its end.</summary>
        public int Read(byte[] buffer, int offset, int length)
        {
            int n = current.Read(buffer, offset, length);
            return n == 0 ? -1 : n;
        }

        public void Dispose()
        {
            current?.Dispose();
            archive.Dispose();
        }
    }
}
