/*
 * Implements IR3Connection by replaying recorded function calls from XML files in one directory.
 * Open lists the directory's files and resets a cursor. Each CreateFunction call advances the
 * cursor to the next file ending in the function name plus "_cs.xml", requires the file right
 * after it to end in the matching "_cr.xml", and passes both paths to an XmlRFCFunction whose
 * Execute loads the second. Calls must come in the order the files are listed, and files the
 * cursor has passed are not revisited.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Wellano.Common;
using SAPEncode = ERPConnect.SAPEncodingInfo;
using Clients = ERPConnect.ClientProtocol;
using SNCSettings = ERPConnect.SNCSettings;
using RFCFunction = ERPConnect.RFCFunction;
using IR3Connection = ERPConnect.IR3Connection;

namespace Wellano.Extractors.Common
{
    public class XmlR3Connection : IR3Connection
    {
        private readonly string xmlFileDirectory;

        public XmlR3Connection(string xmlFileDirectory)
        {
            if (string.IsNullOrEmpty(xmlFileDirectory))
                throw new ArgumentNullOrEmptyException(nameof(xmlFileDirectory));

            this.xmlFileDirectory = xmlFileDirectory;
        }

        /// <summary>
        /// The cast makes Execute work only with functions of type XmlRFCFunction, such as those
        /// created by this class.
        /// </summary>
        public void Execute(RFCFunction function) => ((XmlRFCFunction)function).Execute();

        public bool IsOpen { get; private set; }
        public string Language { get; }
        public Clients Protocol { get; }
        public bool IsUnicode { get; }
        public string PartnerRelease { get; }
        public string ReadTableFunctionName { get; set; }
        public SAPEncode SAPEncodingInfo { get; }
        public string Codepage { get; }
        public SNCSettings SNCSettings { get; set; }
        public string LogDir { get; set; }
        public bool Logging { get; set; }

        private readonly List<string> xmlFilesInDirectory = [];
        /// <summary>
        /// Cursor into xmlFilesInDirectory, shared by all CreateFunction calls; only Open moves it
        /// back.
        /// </summary>
        private int fileIndex;

        public void Open()
        {
            xmlFilesInDirectory.AddRange(Directory.GetFiles(xmlFileDirectory));
            fileIndex = 0;
            IsOpen = true;
        }

        public void Close() => IsOpen = false;

        public RFCFunction CreateFunction(string functionName)
        {
            var filePaths = GetFullPathForFunctionName(functionName);
            var function = new XmlRFCFunction(this, functionName, filePaths.sentFilePath, filePaths.returnedFilePath);
            return function;
        }

        private (string sentFilePath, string returnedFilePath) GetFullPathForFunctionName(string functionName)
        {
            if (string.IsNullOrWhiteSpace(functionName))
            {
                throw new ArgumentNullOrEmptyException(nameof(functionName));
            }

            // reading from directory, we can't know how many files there are total, we just move stream-like through the
            // files until there are no files left
            var startIndex = fileIndex;
            (string sentFilePath, string returnedFilePath) filePaths = default;
            // Files that do not match are stepped over and left behind, so a function requested
            // out of order skips the recordings of others.
            while (fileIndex < xmlFilesInDirectory.Count)
            {
                if (xmlFilesInDirectory[fileIndex].EndsWith(functionName + "_cs.xml"))
                {
                    filePaths.sentFilePath = xmlFilesInDirectory[fileIndex];

                    // On success the cursor is left on the returned file, so the next search
                    // starts there and steps past it.
                    if (xmlFilesInDirectory[++fileIndex].EndsWith(functionName + "_cr.xml"))
                    {
                        filePaths.returnedFilePath = xmlFilesInDirectory[fileIndex];
                        return filePaths;
                    }

                    throw new ERPConnect.ERPException($"File name mismatch: file at index {fileIndex} in directory is not the returned file for the file at index {fileIndex - 1}.");
                }

                fileIndex++;
            }

            // Reached when the cursor runs off the end; the message reports where this search
            // began.
            throw new ArgumentOutOfRangeException($"Could not find the according .cs.xml file for function '{functionName}' starting from index {startIndex}.");
        }

        public void Dispose()
        {
        }
    }
}
