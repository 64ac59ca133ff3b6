/*
 * Joins the pages of several PDF files, in list order, into one output file using PdfSharp. The
 * output folder is created first, then each input is opened for import and all of its pages are
 * appended. Nothing is written when the list is null or empty.
 */
using System.Collections.Generic;
using System.IO;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace TeldaNo
{
    internal static class PdfMergeHelper
    {
        public static void MergeFiles(IReadOnlyList<string> inputFiles, string outputFile)
        {
            if (inputFiles is null || inputFiles.Count == 0)
            {
                return;
            }

            string? outputDirectory = Path.GetDirectoryName(outputFile);
            if (!string.IsNullOrWhiteSpace(outputDirectory))
            {
                Directory.CreateDirectory(outputDirectory);
            }

            using PdfDocument merged = new PdfDocument();
            foreach (string file in inputFiles)
            {
                // Inputs that no longer exist are skipped rather than failing the merge.
                if (!File.Exists(file))
                {
                    continue;
                }

                using PdfDocument source = PdfReader.Open(file, PdfDocumentOpenMode.Import);
                for (int pageIndex = 0; pageIndex < source.PageCount; pageIndex++)
                {
                    merged.AddPage(source.Pages[pageIndex]);
                }
            }

            merged.Save(outputFile);
        }
    }
}
