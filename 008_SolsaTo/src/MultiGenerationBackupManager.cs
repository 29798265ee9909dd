/*
 * Replaces a target file through a side file while keeping numbered backup generations of its
 * earlier contents. The constructor resolves the target to an absolute path and calls Init, which
 * picks the first free "<target>.new.N" path (N from 0) for the caller to write the new content
 * into. Commit shifts the existing "<target>.bak.N" files up by one, dropping those beyond the
 * generation count, moves the current target to ".bak.1" and then moves the written side file onto
 * the target. Cancel deletes the side file instead. A state field makes Commit and Cancel follow
 * Init, and moves and deletes go through a nested helper that logs them and can suppress the
 * actual file change.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Reflection;

using log4net;

namespace SolsaTo
{
    public class MultiGenerationBackupManager
    {
        private const int DefaultGenerationCount = 5;
        private const bool DefaultEnabled = true;

        private const string DefaultUpdateExt = ".new";
        private const string DefaultBackupExt = ".bak";

        /// <summary>
        /// Starts as None; when disabled it stays None because Init returns early, and Commit and
        /// Cancel return before reading it.
        /// </summary>
        private StateEn _internalState;

        enum StateEn
        {
            None,
            Initialized,
            Committing,
            Committed,
            Canceled,
        }

        /// <summary>
        /// When false, no side file or backups are used: the alternate path equals the target and
        /// Commit and Cancel do nothing.
        /// </summary>
        private bool                    _bEnable;

        private string                         _sTargetFullFilePath;                // The user specifics the path to the file to be
                                                                                    // updated.  This path is made relative to the 
                                                                                    // current working directory so it becomes absolute.
        private string                         _sTargetSpecFilePath;                // The relative file path as specified be the user,
                                                                                    // this preserved for relative path inclusion in 
                                                                                    // nexted Bak files. This may not be needed because those
                                                                                    // files can be locaded anywhere and can only be 
                                                                                    // accessed by absolute path.
        private string                  _sAlternateFilePath;                // The name of the temporary file to which the user 
                                                                            // will write the new content.

        private int                     _nGenerationCount;

        /// <summary>
        /// Read only by Commit, so a change made after construction takes effect at the next
        /// Commit.
        /// </summary>
        public int GenerationCount
        {
            get { return _nGenerationCount; }
            set { _nGenerationCount = value; }
        }

        #region Properties

        #region AlternateFilePath

        public string AlternateFilePath
        {
            get { return _sAlternateFilePath; }
        }
        
        #endregion
        #region TargetFilePath

        public string TargetFilePath
        {
            get { return _sTargetFullFilePath; }
        }

        #endregion // TargetFilePath
        #region System:   COMMAND Enable Setting

        /// <summary>
        /// Forwards to the helper's switch; when false, Move and Delete only log what they would do
        /// while existence checks still query the disk, so a Commit then probes real files but
        /// changes none.
        /// </summary>
        public bool FileSystemCommandEnabled
        {
            get { return FileMan.SysEnabled; }
            set { FileMan.SysEnabled = value; }
        }

        #endregion // System:   COMMAND Enable Setting
        #endregion // Properties

        public MultiGenerationBackupManager(string sTargetFilePath)
            : this(sTargetFilePath, DefaultGenerationCount, DefaultEnabled)
        {
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this helper already exists when
        /// the constructor calls Init; logging and file operations are both switched on here.
        /// </summary>
        private FileManipulator FileMan = new FileManipulator("MultiGenerationBackupManager", bSysEnabled:true, bLogEnabled:true);
        /// <summary>
        /// Path.GetFullPath resolves a relative path against the current working directory at
        /// construction time, so later changes of that directory do not move the target.
        /// </summary>
        public MultiGenerationBackupManager(string sTargetFilePath, int nGenerationCount, bool bEnable)
        {
            _bEnable                 = bEnable;
         
            _sTargetSpecFilePath    = sTargetFilePath;
            _sTargetFullFilePath     = Path.GetFullPath(_sTargetSpecFilePath);

            _nGenerationCount       = nGenerationCount;

            Init();
        }

        /// <summary>
        /// Public, so a new write cycle can start after Commit or Cancel: each call picks a fresh
        /// alternate path and sets the state back to Initialized. Example: if "cfg.xml.new.0"
        /// already exists, the alternate becomes "cfg.xml.new.1".
        /// </summary>
        public void Init()
        {
            if (!_bEnable)
            {
                // The caller then writes straight over the target, with no backup kept.
                _sAlternateFilePath          = _sTargetFullFilePath;
                return;
            }

            // Find next available numbered backup file path.  
            // _sAlternateFilePath is made equal to name of next avaigable numbered path.
            //
            ProbeForNextNumberedFilePath(DefaultUpdateExt, 0, out _sAlternateFilePath);

            _internalState = StateEn.Initialized;
        }

        /// <summary>
        /// Throws before touching any file unless Init has run and the caller has already written
        /// the alternate file.
        /// </summary>
        public void Commit()
        {
            if (!_bEnable)
            {
                return;
            }

            if (_internalState != StateEn.Initialized)
            {
                var msg = String.Format("_internalState={0}.  {1}.Init() must be called first.",
                    _internalState, GetType().Name);
                throw new InvalidOperationException(msg);
            }

            // Passing a description makes the helper log the result of this check.
            if (!FileMan.Exists(AlternateFilePath, "the Alternate path"))
            {
                throw new InvalidOperationException($"{PsSrc.Method(this)} should be called after the " +
                $"{GetType().Name}.AlternateFilePath ({AlternateFilePath.QuotedSafely()}) has been written.");
            }

            // Find the next backup file by probing the numbered files in
            // increasing index order until next available one is found.
            //

            _internalState = StateEn.Committing;

            // Get next available numbered bacup path
            //
            int nNextAvailableBackup = 1;
            string sNextAvailableBackup = null;
            // Probing from 1 stops at the first missing index, so backups numbered above a gap are
            // neither shifted nor deleted. Example: with .bak.1 and .bak.2 present, the index is 3
            // and the path ends in ".bak.3".
            AscendingLinearProbeForNextNumberedFile(DefaultBackupExt, 1, out sNextAvailableBackup, out nNextAvailableBackup);

            // If this next available file index number is greater that the
            // count of generations to keep, destroy the highest numbered
            // file...is that the way it shoul be done??
            //
            string sLastOldestBackup = null;
            // Trims from the top down to the generation count. Example with a count of 5 and
            // .bak.1 to .bak.5 present: the probe gives 6, the loop runs once, deletes .bak.5 and
            // leaves the index at 5, freeing that slot for the shift below.
            while (nNextAvailableBackup > _nGenerationCount)
            {
                nNextAvailableBackup--;
                sLastOldestBackup = GetNumberedPath(DefaultBackupExt, nNextAvailableBackup);
                if (FileMan.Exists(sLastOldestBackup))
                {
                    FileMan.Delete(sLastOldestBackup);
                }
            }
            // Set only when the trim loop ran; the free slot is then the highest kept generation
            // rather than the probed path.
            if (!String.IsNullOrEmpty(sLastOldestBackup))
            {
                sNextAvailableBackup = sLastOldestBackup;
            }

            string sOneYoungerBackup = null;
            // Shifts each backup up one slot, walking downward so every destination has just been
            // emptied, since File.Move fails when the destination exists. Continuing the example,
            // .bak.4 goes to .bak.5, then .bak.3 to .bak.4, down to .bak.1 to .bak.2, leaving
            // .bak.1 free.
            while (nNextAvailableBackup > 1)
            {
                nNextAvailableBackup--;
                sOneYoungerBackup = GetNumberedPath(DefaultBackupExt, nNextAvailableBackup);
                FileMan.Move(sOneYoungerBackup, sNextAvailableBackup);
          
                sNextAvailableBackup = sOneYoungerBackup;
            }

            // Only widens the logged source path so log lines align; it has no effect on the
            // files.
            int Padding = _sAlternateFilePath.Length;       
            // A target that does not exist yet is allowed; the backups are still shifted and the
            // free slot stays empty.
            if (File.Exists(_sTargetFullFilePath))
            {
                FileMan.Move(_sTargetFullFilePath, sNextAvailableBackup, Padding);
            }

			// The target path is free here, having just been moved to a backup or never having
			// existed.
			FileMan.Move(_sAlternateFilePath, _sTargetFullFilePath, Padding);

			// A second Commit now throws until Init is called again.
			_internalState = StateEn.Committed;
        }
        
        /// <summary>
        /// Discards the alternate file and leaves the target and backups as they are; valid only in
        /// the Initialized state.
        /// </summary>
        public void Cancel()
        {
            if (!_bEnable)
            {
                return;
            }
            
            if (_internalState != StateEn.Initialized)
            {
                var msg = String.Format(
                    "internalState={0}.   {1} should be called after Initialization.  " +
                    "Calling {2}() after {3}() will result in the lose of your Committed file.",
                    _internalState,
                    PsSrc.Method(this), "Cancel", "Commit");
                throw new InvalidOperationException(msg);
            }
            
            // Checked because the caller may cancel before writing anything to the alternate path.
            if (FileMan.Exists(_sAlternateFilePath))
            {
                FileMan.Delete(_sAlternateFilePath);
            }

            _internalState = StateEn.Canceled;
        }

		/// <summary>
		/// Wraps File.Move, File.Delete and File.Exists: SysEnabled decides whether Move and Delete
		/// touch the disk, LogEnabled whether a debug message is written.
		/// </summary>
		public class FileManipulator
        {
			public bool SysEnabled;

			private string _sCallingClassName;

			public string CallingClassName
			{
				get { return _sCallingClassName; }
			}

			public bool LogEnabled = true;

			public FileManipulator(string sCallingClassName, bool bSysEnabled = true, bool bLogEnabled = false)
			{
				_sCallingClassName = sCallingClassName;

				SysEnabled = bSysEnabled;
				LogEnabled = bLogEnabled;
			}

			#region File Rename

			/// <summary>
			/// The two padding widths only widen the paths in the log message; the source gets two
			/// extra characters.
			/// </summary>
			public void Move(string sourceFilePath, string destinationFilePath, int nSourceFilePathPadding = 0, int nDestinationFilePathPadding = 0)
			{
				if (LogEnabled)
				{
					string methodName = String.Format("{0}.{1}.{2}()",
						CallingClassName, MethodInfo.GetCurrentMethod().DeclaringType.Name, MethodInfo.GetCurrentMethod().Name);
					// The message is built inside a lambda, so the string is formatted only when
					// the logger invokes it.
					PSLog.PacsQry.DebugDF(() => String.Format("{0}   COMMAND(Enabled={1}):  File.Move(s={2}, d={3})",
						methodName, SysEnabled, sourceFilePath.QuotedSafely().PadRight(nSourceFilePathPadding + 2), destinationFilePath.QuotedSafely().PadRight(nDestinationFilePathPadding)));
				}

				if (SysEnabled)
				{
					File.Move(sourceFilePath, destinationFilePath);
				}
			}

			#endregion
			#region File Delete

			public void Delete(string path)
			{
				if (LogEnabled)
				{
					string methodName = String.Format("{0}.{1}.{2}()",
						CallingClassName, MethodInfo.GetCurrentMethod().DeclaringType.Name, MethodInfo.GetCurrentMethod().Name);
					PSLog.PacsQry.DebugDF(() => String.Format("{0} COMMAND(Enabled={1}):  File.Delete({2}",
						methodName, SysEnabled, path.QuotedSafely()));
				}

				if (SysEnabled)
				{
					File.Delete(path);
				}
			}

			#endregion
			#region File Exists

			/// <summary>
			/// Queries the disk whatever SysEnabled is; it logs only when a description is given,
			/// so plain probes stay silent.
			/// </summary>
			public bool Exists(string path, string sFileDescriptionAnnouncement = null)
			{
				bool bRtn = File.Exists(path);
				if (LogEnabled && !String.IsNullOrEmpty(sFileDescriptionAnnouncement))
				{
					string methodName = String.Format("{0}.{1}.{2}()",
						CallingClassName, MethodInfo.GetCurrentMethod().DeclaringType.Name, MethodInfo.GetCurrentMethod().Name);
					var sExistence = bRtn ? "has been written" : "does not exist";
					PSLog.PacsQry.DebugDF(() => String.Format("{0} COMMAND(Enabled={1}):  File.Exists({2}):  The {3} {4}",
						methodName, SysEnabled, path.QuotedSafely(), sFileDescriptionAnnouncement, sExistence));
				}
				return bRtn;
			}

			#endregion
		}

		/// <summary>
		/// Drops the index when only the path is needed, as in Init.
		/// </summary>
		private void ProbeForNextNumberedFilePath(string sExtBase, int nStartIndex, out string sOutPath)
        {
            int nOutIndex;
            AscendingLinearProbeForNextNumberedFile(sExtBase, nStartIndex, out sOutPath, out nOutIndex);
        }

        /// <summary>
        /// Returns the first index at or above nStartIndex whose numbered path has no file,
        /// together with that path; there is no upper limit, so the loop ends only when a free
        /// number is found.
        /// </summary>
        private void AscendingLinearProbeForNextNumberedFile(string sExtBase, int nStartIndex, out string sOutPath, out int nOutIndex)
        {
            nOutIndex = nStartIndex;
            string sNextNumberedFilePath;
            while (true)
            {
                // Construct the next (probaa=bly numbered) file path
                //
                sNextNumberedFilePath = GetNumberedPath(sExtBase, nOutIndex);

                // If this path adds up to a file that does not exit, use it
                //
                if (!FileMan.Exists(sNextNumberedFilePath))
                {
                    break;
                }

                // Otherwise, continue iterating by incrementing index number by one
                //
                nOutIndex++; 
            }
            
            // If we broke out because we found a file that didn't exist...congruule
            //
            sOutPath = sNextNumberedFilePath;
        }

        #region Accessors

        /// <summary>
        /// Builds "&lt;absolute target&gt;&lt;ext&gt;.&lt;index&gt;", e.g. "C:\data\cfg.xml" with
        /// ".bak" and 3 gives "C:\data\cfg.xml.bak.3"; an extension not starting with a period
        /// throws ArgumentException.
        /// </summary>
        private string GetNumberedPath(string sExtBase, int nIndex)
        {
            if (sExtBase[0] != '.')
            {
                throw new ArgumentException("File extension parameter (sExtBase=" + 
                    sExtBase.QuotedSafely() + " should begin with a period ('.')");
            }

            var sbNumberedPath = new StringBuilder(_sTargetFullFilePath);
            sbNumberedPath.Append(sExtBase);
            sbNumberedPath.Append(".");
            sbNumberedPath.Append(nIndex);

            return sbNumberedPath.ToString();
        }
        #endregion Accessors
    }
}
