/*
 * Builds a real directory tree on disk for tests and returns a description of what it created. A
 * builder collects file names and subdirectory entries, each entry carrying an optional callback
 * that configures a fresh builder for that subdirectory's contents. Build makes a uniquely named
 * folder under the current working directory, then BuildInternal recursively creates empty files
 * and subfolders and returns a DirectoryEnvironment tree whose directory and file paths can be
 * walked depth-first.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Path = System.IO.Path;

namespace Tests.Core.Builder.Directory
{
    /// <summary>
    /// Pairs a subdirectory name with the callback that fills it; hashing and equality look only at
    /// the name, so the builder's HashSet keeps the first entry per name, e.g. WithDirectory("a",
    /// x) then WithDirectory("a", y) keeps only x.
    /// </summary>
    public readonly struct DirBuilderInfo : IEquatable<DirBuilderInfo>
    {
        public string DirectoryName { get; }
        public Action<DirectoryEnvironmentBuilder> Configure { get; }

        public DirBuilderInfo(string dirName, Action<DirectoryEnvironmentBuilder> configure)
        {
            DirectoryName = dirName;
            Configure = configure;
        }

        public void Deconstruct(out string directoryName, out Action<DirectoryEnvironmentBuilder> configure)
        {
            directoryName = DirectoryName;
            configure = Configure;
        }

        public override int GetHashCode() => DirectoryName.GetHashCode();

        public bool Equals(DirBuilderInfo other) => GetHashCode() == other.GetHashCode();
    }


    public readonly struct DirectoryEnvironment
    {
        public string BasePath { get; }
        public List<DirectoryEnvironment> SubEnvironments { get; }
        public HashSet<string> FileNames { get; }

        public DirectoryEnvironment(string path, List<DirectoryEnvironment> subEnvs, HashSet<string> fileNames)
        {
            BasePath = path;
            SubEnvironments = subEnvs ?? [];
            FileNames = fileNames ?? [];
        }

        /// <summary>
        /// Yields descendant directory paths depth-first, each directory before its children,
        /// without this environment's own BasePath.
        /// </summary>
        public IEnumerable<string> GetChildDirectories()
        {
            foreach (DirectoryEnvironment dirEnv in SubEnvironments)
            {
                yield return dirEnv.BasePath;
                foreach (string childDir in dirEnv.GetChildDirectories())
                {
                    yield return childDir;
                }
            }
        }

        /// <summary>
        /// Yields this level's files before recursing, so a root with file f and subfolder s
        /// holding g gives root/f, then root/s/g.
        /// </summary>
        public IEnumerable<string> GetAllFilePaths()
        {
            foreach (string fileName in FileNames)
            {
                yield return Path.Combine(BasePath, fileName);
            }
            foreach (DirectoryEnvironment dirEnv in SubEnvironments)
            {
                foreach (string filePath in dirEnv.GetAllFilePaths())
                {
                    yield return filePath;
                }
            }
        }
    }

    public class DirectoryEnvironmentBuilder
    {
        private HashSet<DirBuilderInfo> DirBuilders { get; } = [];
        private HashSet<string> FileNames { get; } = [];

        public DirectoryEnvironmentBuilder WithDirectory(string dirName,
            Action<DirectoryEnvironmentBuilder> initializer = null)
        {
            DirBuilders.Add(new DirBuilderInfo(dirName, initializer));
            return this;
        }

        public DirectoryEnvironmentBuilder WithDirectories(IEnumerable<(string, Action<DirectoryEnvironmentBuilder>)> dirBuilders)
        {
            foreach ((string dirName, var configure) in dirBuilders)
            {
                _ = WithDirectory(dirName, configure);
            }
            return this;
        }

        public DirectoryEnvironmentBuilder WithFile(string fileName)
        {
            _ = FileNames.Add(fileName);
            return this;
        }

        public DirectoryEnvironmentBuilder WithFiles(IEnumerable<string> files)
        {
            foreach (string file in files)
            {
                _ = WithFile(file);
            }
            return this;
        }

        /// <summary>
        /// As an iterator, it creates nothing on disk until enumerated; Build's List constructor
        /// and the collection expression below force that, recursively. File.Create produces empty
        /// files.
        /// </summary>
        private IEnumerable<DirectoryEnvironment> BuildInternal(string path)
        {
            _ = System.IO.Directory.CreateDirectory(path);

            foreach (string filename in FileNames)
            {
                string filePath = Path.Combine(path, filename);
                File.Create(filePath).Dispose();
            }

            foreach ((string dirName, var configure) in DirBuilders)
            {
                var subBuilder = new DirectoryEnvironmentBuilder();
                // A fresh builder per subdirectory keeps this builder's entries out of the child;
                // a null callback leaves the subdirectory empty.
                configure?.Invoke(subBuilder);
                var subDirEnvironments = subBuilder.BuildInternal(Path.Combine(path, dirName));
                yield return new DirectoryEnvironment(Path.Combine(path, dirName),
                    [.. subDirEnvironments], subBuilder.FileNames);
            }
            yield break;
        }

        public DirectoryEnvironment Build()
        {
            // A new GUID per call keeps repeated Build calls from sharing a folder.
            string envPath = Path.Combine(System.IO.Directory.GetCurrentDirectory(), Guid.NewGuid().ToString());
            var subEnvironments = new List<DirectoryEnvironment>(BuildInternal(envPath));
            return new DirectoryEnvironment(envPath, subEnvironments, FileNames);
        }
    }
}
