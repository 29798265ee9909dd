using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using SolsaTo;

namespace SolsaToExample
{
    /// <summary>
    /// What an imaging tool does with a converted series: imports the temporary NIfTI volume and
    /// its DICOM folder into the patient's imaging folder under the given root with the progress
    /// dialog, lists the series stored for the patient, and checks the version in a results file.
    /// </summary>
    class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            string imagingRootDir = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "SolsaToExample");
            string resultsVersion = args.Length > 1 ? args[1] : Global.PsVersion;
            Application.EnableVisualStyles();
            Directory.CreateDirectory(imagingRootDir);

            var metadata = new PiwImageMetadata
            {
                FirstName = "Ann", LastName = "Lee", PatientID = "P0001", PatientSex = "F",
                Birthdate = "19900315", EegFileType = "DICOM (*.dcm)",
                SeriesDescr = "T1 MPRAGE", StudyDescr = "Preimplant MRI", DcmModality = "MR",
                DateScanned = new DateTime(2024, 5, 2), SpacingMm = new[] { 1.0, 1.0, 1.0 }, ExtentMm = new[] { 2.0, 2.0, 2.0 },
            };
            metadata.GetBirthdate(true);
            string patientDir = metadata.FindPatientImagingRootDir(imagingRootDir) ?? metadata.CreatePatientPiwRootDir(imagingRootDir);
            Console.WriteLine("Patient imaging folder: " + patientDir);

            // The converter's output: a 2x2x2 NIfTI-1 volume and a DICOM folder of 20 slices of 256x256 16-bit pixels.
            string tempNii = Path.Combine(Global.tempDir, "import.nii.gz");
            WriteNifti(tempNii);
            string tempDcmDir = Path.Combine(Global.tempDir, "import_dcms");
            Directory.CreateDirectory(tempDcmDir);
            for (int i = 1; i <= 20; i++)
            {
                var dcm = new byte[132 + 256 * 256 * 2];
                System.Text.Encoding.ASCII.GetBytes("DICM").CopyTo(dcm, 128);
                File.WriteAllBytes(Path.Combine(tempDcmDir, $"IM{i:0000}.dcm"), dcm);
            }

            string outputNii = "";
            string msg = "";
            bool moved = MoveFilesForm.MvTempFilesToDatabase(tempNii, tempDcmDir, patientDir, ref outputNii, metadata, ref msg, true, "", null);
            Console.WriteLine("Import {0}: {1} {2}", moved ? "succeeded" : "failed", outputNii, msg);

            var imgPathDict = new Dictionary<string, string>();
            Console.WriteLine("Stored series:");
            foreach (PiwImageMetadata series in PiwImageMetadata.ListArchivedRawImaging(patientDir, imgPathDict))
            {
                string seriesDir = PiwImageMetadata.GetMetadataPathFromImgPathDict(imgPathDict, series.GetMetadataFname(), out _);
                Console.WriteLine("  {0} {1} {2} scanned {3:yyyy-MM-dd}, {4} of {5}, born {6:yyyy-MM-dd}: {7} files, {8} DICOMs",
                    series.NiiFname, series.DcmModality, series.SeriesDescr, series.DateScanned, series.PatientFullNameEegFormat(),
                    series.PatientID, series.GetBirthdate(), Directory.GetFiles(seriesDir).Length,
                    Directory.GetFiles(Path.Combine(seriesDir, FileMgmt.IdFromNiiFname(series.NiiFname) + "_dcms")).Length);
            }

            // A results file records the Lanrelor version that wrote it; a newer one brings up a warning.
            string versionFile = Path.Combine(Path.GetDirectoryName(outputNii), "psVersion.txt");
            File.WriteAllText(versionFile, resultsVersion);
            Console.WriteLine("Results version {0} (installed {1}), newer: {2}", string.Join(".", VersionCheck.GetPsEsiVersion(versionFile)),
                Global.PsVersion, VersionCheck.PsVersionFromFuture(resultsVersion));
            VersionCheck.CheckPsEsiVersion(versionFile, "Epilog");
            return moved ? 0 : 1;
        }

        /// <summary>
        /// A gzipped NIfTI-1 file: the 348-byte header, the 4-byte extension flag and 8 bytes of
        /// voxels.
        /// </summary>
        static void WriteNifti(string fname)
        {
            var header = new byte[352];
            using (var w = new BinaryWriter(new MemoryStream(header)))
            {
                w.Write(348);
                w.Seek(40, SeekOrigin.Begin);
                foreach (short d in new short[] { 3, 2, 2, 2, 1, 1, 1, 1 }) w.Write(d);
                w.Seek(70, SeekOrigin.Begin);
                w.Write((short)2); w.Write((short)8);               // datatype uint8, bitpix
                w.Seek(76, SeekOrigin.Begin);
                foreach (float p in new float[] { 1, 1, 1, 1 }) w.Write(p);
                w.Seek(108, SeekOrigin.Begin);
                w.Write(352f);                                      // vox_offset
                w.Seek(344, SeekOrigin.Begin);
                w.Write(System.Text.Encoding.ASCII.GetBytes("n+1\0"));
            }
            using (var gz = new GZipStream(File.Create(fname), CompressionMode.Compress))
            {
                gz.Write(header, 0, header.Length);
                gz.Write(new byte[] { 0, 10, 20, 30, 40, 50, 60, 70 }, 0, 8);
            }
        }
    }
}
