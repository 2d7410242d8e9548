/*
 * Loads and saves the project setup XML, mirrors its wave/wind combinations into the grid, and
 * starts one WindAnalysisJob per combination. DeserializeSetupFile sets Model. UpdateGuiProperties
 * then copies the project settings into bound properties and calls
 * UpdateModelWithWaveWindCombinationPartToGrid, which refills WaveWindCombinations and rebuilds
 * _waveWindCombinationLookup keyed by UniqueId. UpdateModelWithWaveWindCombinationPartFromGrid
 * writes grid edits back into Model. RunAllParallell turns each chosen combination into a
 * SesamWindLoadcase, runs it and records it in TasksInExecution. analysisJob_PropertyChanged maps
 * job events back to rows through the lookup, so that lookup must be current before any job
 * reports. Clipboard paste, window-position clamping and version-manager queries complete the
 * part.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Media;
using System.Reflection;
using System.Security;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Xml;
using System.Xml.Serialization;
using BladedLoadFileConverter;
using GALDALOR.BRIX.Explorer;
using GALDALOR.BRIX.TaskExecution;
using GALDALOR.Sesam.Wind.CloudClient;
using GALDALOR.Sesam.Wind.ExecutionModel;
using GALDALOR.Sesam.ExecutionModel;
using GALDALOR.Sesam.Wind.Helpers;
using FatigueHelper;
using Logger;
using log4net;
using SesamWindGUI.Properties;
using SesamWindGUI.View;
using SesamWindModel;
using System.Windows.Forms;
using GALDALOR.ApplicationVersionManager.Core;
using SesamWindGUI;
using MessageBox = System.Windows.MessageBox;
using Settings = SesamWindGUI.Properties.Settings;
using Cursors = System.Windows.Forms.Cursors;
using CheckBox = System.Windows.Controls.CheckBox;
using Cursor = System.Windows.Forms.Cursor;
using DataFormats = System.Windows.DataFormats;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxResult = System.Windows.MessageBoxResult;
using Orientation = System.Windows.Controls.Orientation;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;

namespace SesamWindGUI.ViewModel
{
	public partial class MainWindowViewModel : NotifyPropertyChangedBase
	{
		private DateTime _timeprev = DateTime.Now;
		private DateTime _time = DateTime.Now;

		/// <summary>
		/// Asks the application version manager for the default "Xtract" install. Any exception,
		/// including the NullReferenceException raised when no default exists, is logged and turns
		/// into an empty string, so callers must test for "" instead of catching.
		/// </summary>
		public string GetXtractExe()
		{
			try
			{
				return AppVersionServiceLocator.Default.AppVersionSearcher.GetDefaultApplication("Xtract").ExeFilePath;
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), ex);
				return "";
			}
		}

		/// <summary>
		/// Same lookup as GetXtractExe for "Framework": an empty string means the path could not be
		/// found.
		/// </summary>
		public string GetFrameworkExe()
		{
			try
			{
				return AppVersionServiceLocator.Default.AppVersionSearcher.GetDefaultApplication("Framework").ExeFilePath;
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), ex);
				return "";
			}
		}

		/// <summary>
		/// Each field is padded to one less than its header width in GetResultReportHeader, plus a
		/// single space separator, so the columns line up: 11+1 matches 12 and 12+1 matches 13.
		/// PadRight never truncates, so a longer value shifts every later column. A null string
		/// field throws.
		/// </summary>
		public static string GetResultReportContent(DamageResultsTableRow keyValuePair)
		{
			return keyValuePair.WindSpeedData.ToString().PadRight(11) + " " +
			       keyValuePair.ElementName.PadRight(12) + " " +
			       keyValuePair.PositionNr.ToString().PadRight(15) + " " +
			       keyValuePair.SideDescription.PadRight(16) + " " +
			       keyValuePair.JointName.PadRight(10) + " " +
			       keyValuePair.HotspotNr.ToString().PadRight(14) + " " +
			       keyValuePair.DamageData.ToString().PadRight(19);
		}

		public static string GetResultReportHeader()
		{
			return "Wind Speed".PadRight(12) + "Element Name".PadRight(13) + "Position number".PadRight(16) +
			       "Side description".PadRight(17) + "Joint name".PadRight(11) + "Hotspot number".PadRight(15) +
			       "Damage".PadRight(20);
		}

		/// <summary>
		/// For CRLF text, "Error\r\nDetails" splits on '\n' into "Error\r" and "Details", and the
		/// '\r' is then stripped, giving "Error". A null text throws inside the try and yields "".
		/// </summary>
		public string GetFirstLineOfString(string text)
		{
			try
			{
				return text.Split('\n')[0].Replace("\r", "");
			}
			catch (Exception)
			{
				return "";
			}
		}

		/// <summary>
		/// The folder is added at the front only when it is not already listed. An existing entry
		/// keeps its position, and the settings are not saved here.
		/// </summary>
		private void AddToListOfLAstUsedProjects(string folder)
		{
			if (!Settings.Default.LastUsedProjects.Contains(folder))
			{
				Settings.Default.LastUsedProjects.Insert(0, folder);
			}
		}

		/// <summary>
		/// Copies the loaded ProjectSettings into the view-model properties the window binds to.
		/// The grid is rebuilt as part of this, which also refreshes the job lookup. An exception
		/// partway through leaves the properties assigned so far in place and reports the file as
		/// unreadable.
		/// </summary>
		private void UpdateGuiProperties()
		{
			try
			{
				Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
				StructureFile = Model.ProjectSettings.StructureFile;
				UpdateModelWithWaveWindCombinationPartToGrid();
				ShallDoStressStiffening = Model.ProjectSettings.ShallDoStressStiffening;
				DoDynamicAnalysis = Model.ProjectSettings.DoDynamicAnalysis;
				DoDynamicAnalysisModalSuperposition = Model.ProjectSettings.DoDynamicAnalysisModalSuperposition;
				// Quasi-static is not stored in the file. It is true only when neither dynamic
				// mode is set.
				DoQuasiStaticAnalysis = !DoDynamicAnalysis && !DoDynamicAnalysisModalSuperposition;
				NumberOfEigenvaluesUsedForModalSuperPosition = Model.ProjectSettings.NumberOfEigenvaluesUsedForModalSuperPosition;
				StressStiffeningLoadCase = Model.ProjectSettings.StressStiffeningLoadCaseNumber;
				IncludeSelfWeight = Model.ProjectSettings.IncludeSelfWeight;
				Gravity = Model.ProjectSettings.Gravity;
				WaveLoadCaseNumber = Model.ProjectSettings.LoadCaseNumber;
				Depth = Model.ProjectSettings.Depth;
				BelowMud = Model.ProjectSettings.BelowMud;
				SeastateSimlength = Model.ProjectSettings.SeastatsSimulationLength;
				SmallestWavePeriod = Model.ProjectSettings.SmallestWavePeriod;
				TimeStep = Model.ProjectSettings.TimeStep;
				TimeIncrement = Model.ProjectSettings.TimeIncrement;
				IsWindNodeNrMode = Model.ProjectSettings.UseWindForceNodeNumberAndNotCoordinates;
				WindForceNode = Model.ProjectSettings.WindForceNode;
				WindForceNodeCoordinates = Model.ProjectSettings.WindForceNodeCoordinates;
				ShallRunSplice = Model.ProjectSettings.RunSplice;
				ProbabilityMode = Model.ProjectSettings.ProbabilityMode;
				AccumulateResultsYears = Model.ProjectSettings.AccumulationTime;
				// Only the bare file name is shown, not the full path returned by GetFileName.
				PileInputFile = Path.GetFileName(GetFileName(PileInputFileSuffix));
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
				ActualStatus = string.Format("Problem reading xml-file {0}. Corrupt or wrong format.", ProjectFile);
			}
		}

		/// <summary>
		/// Delete all folders that are not mentioned in the wind setup xml file.
		/// </summary>
		/// <returns>Returns true if all unused folders were removed from the project. False if not all or any unused folders were removed.</returns>
		public bool DeleteUnusedWaveWindFolders()
		{
			// Short-circuits to false without touching the disk when the model, its combinations
			// or the project folder is null.
			return Model != null && Model.WaveWindCombination != null && ProjectFolderPath != null &&
			       FileHelper.FileHelper.DeleteUnunsedWaveWindFolders(Model.WaveWindCombination, ProjectFolderPath);
		}

		/// <summary>
		/// Folder pruning runs whatever SerializeSetupFile returns.
		/// </summary>
		public void UpdateModelAndSetupFile(string projectFile)
		{
			Log.DebugFormat("{0} file: {1}", MethodBase.GetCurrentMethod(), projectFile);

			SerializeSetupFile(projectFile);

			DeleteUnusedWaveWindFolders();
		}

		/// <summary>
		/// Returns true only when the file deserialized and contains ProjectSettings. Model is
		/// replaced before that check, so a file lacking ProjectSettings still becomes the current
		/// model while false is returned.
		/// </summary>
		public bool DeserializeSetupFile(string projectFile)
		{
			try
			{
				var serializer = new XmlSerializer(typeof (SesamWindExtensionSetUp));
				// DTD processing is ignored and no XmlResolver is set, so DTDs and external
				// references in the setup file are not processed.
				var readerSettings = new XmlReaderSettings {DtdProcessing = DtdProcessing.Ignore, XmlResolver = null};
				using (var file = new StreamReader(projectFile))
				using (var reader = XmlReader.Create(file, readerSettings))
				{
					Model = (SesamWindExtensionSetUp) serializer.Deserialize(reader);
					// An empty property name is the INotifyPropertyChanged convention for "all
					// properties changed", so every binding re-reads the new model.
					OnPropertyChanged("");
				}
				ActualStatus = string.Format("Read model from: {0}", projectFile);

				// Return true if deserialization succeeded.
				return (Model.ProjectSettings != null);
			}
			catch (Exception ex)
			{
				// Chooses the status message by exception type. Every failure then disables and
				// empties the main window.
				if (ex is FileNotFoundException)
				{
					ActualStatus = string.Format("File: {0} not found.", projectFile);
				}
				else if (ex is DirectoryNotFoundException)
				{
					ActualStatus = string.Format("Coud not find directory: {0}.", projectFile);
				}
				else
				{
					ActualStatus = string.Format("Invalid or corrupt file: {0}.", projectFile);
				}
				DisableAndEmptyMainWindow();

				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
				return false;
			}
		}

		/// <summary>
		/// Writes Model as XML to projectFile, overwriting any existing file. A null path returns
		/// false and is only logged, with no status message.
		/// </summary>
		public bool SerializeSetupFile(string projectFile)
		{
			Log.DebugFormat("Start: {0}", MethodBase.GetCurrentMethod());
			try
			{
				if (projectFile == null)
				{
					Log.ErrorFormat("Exception in:{0} => ProjectFile was null...", MethodBase.GetCurrentMethod());
					return false;
				}
				var serializer = new XmlSerializer(typeof (SesamWindExtensionSetUp));
				var file = new StreamWriter(projectFile);
				serializer.Serialize(file, Model);
				file.Close();
				ActualStatus = string.Format("Saved model to: {0}", projectFile);
				return true;
			}
			catch (UnauthorizedAccessException ex)
			{
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
				// Access-denied failures get their own status message, separate from the other
				// exceptions handled below.
				ActualStatus = string.Format("Cannot save to file: {0} - Check permissions!", ProjectFile);
				return false;
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
				ActualStatus = string.Format("Cannot save model in folder:{0} Exception: {1}", ProjectFile, ex);
				return false;
			}
		}

		/// <summary>
		/// Create new empty xml Setup file.
		/// </summary>
		/// <param name="projectFile"></param>
		/// <returns></returns>
		public bool CreateEmptySetupFile(string projectFile)
		{
			try
			{
				// Builds a minimal model: zeroed settings, the wind force given by node number,
				// "AbsoluteOccurrence" probability mode, DefaultGravity, and exactly one fresh
				// combination so the grid starts with a row.
				var emptyModel = new SesamWindExtensionSetUp
				{
					ProjectSettings = new SesamWindExtensionSetUpProjectSettings
					{
						Depth = 0,
						BelowMud = 0,
						LoadCaseNumber = 0,
						ShallDoStressStiffening = false,
						StressStiffeningLoadCaseNumber = 0,
						StructureFile = "",
						SeastatsSimulationLength = 0,
						SmallestWavePeriod = 0,
						TimeStep = 0,
						TimeIncrement = 0,
						UseWindForceNodeNumberAndNotCoordinates = true,
						WindForceNode = 0,
						WindForceNodeCoordinates = "0,0,0",
						RunSplice = false,
						ProbabilityMode = "AbsoluteOccurrence",
						AccumulationTime = 0,
						Gravity = DefaultGravity
					},
					WaveWindCombination = new SesamWindExtensionSetUpWaveWindCombination[1]
				};

				// The one-element array is allocated empty in the initializer and filled here.
				emptyModel.WaveWindCombination[0] = GetNewWaveWindCombination();
				Serialization<SesamWindExtensionSetUp>.Serialize(emptyModel, projectFile);
				// ProjectFile is set only after the write succeeded, so a failed creation leaves
				// the previous project file selected.
				ProjectFile = projectFile;
				return true;
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
				ActualStatus = string.Format("Cannot create new setup file: {0}", ex);
				return false;
			}
		}

		/// <summary>
		/// Gives a combination a new GUID and explicit defaults, with WaveSeed 1 and every other
		/// number 0. Clipboard paste starts from this, so columns missing from a pasted line keep
		/// these values.
		/// </summary>
		public static SesamWindExtensionSetUpWaveWindCombination GetNewWaveWindCombination()
		{
			var uniqueId = Guid.NewGuid().ToString();
			return new SesamWindExtensionSetUpWaveWindCombination
			{
				UniqueId = uniqueId,
				MainWaveDirection = 0,
				WindInputFile = "",
				ResultInputFile = "",
				WindDirection = 0,
				Gamma = 0,
				WaveHeight = 0,
				ZeroCrossingPeriod = 0,
				WaveSeed = 1,
				WindSpeed = 0,
				OffsetTime = 0,
				FatigueStopTime = 0
			};
		}

		public void RunAll(bool selectedOnly)
		{
			// The console message is printed after the loop in RunAllParallell has called Run on
			// every chosen job.
			RunAllParallell(selectedOnly);
			Console.WriteLine(@"All tasks put in execution pipeline. Number of parallel tasks: {0}", NumberOfParallelTasks);
		}

		/// <summary>
		/// Saves the setup file first so the files on disk match what runs. If ClaimProject refuses
		/// the project folder, the method returns before anything is scheduled.
		/// </summary>
		public void RunAllParallell(bool selectedOnly)
		{
			SaveSetUpFile();
			if (!FileHelper.FileHelper.ClaimProject(ProjectFolderPath, IsDosMode))
			{
				return;
			}
			CheckThatInputFilesExists();
			Log.InfoFormat("RunAllParallel selectedOnly: {0}", selectedOnly);
			// Remembered for the e-mail summary sent when the last job finishes.
			_runSelectedOnly = selectedOnly;
			Console.WriteLine(Resources.MainWindowViewModel_RunAllParallell_);
			JobInCloud = false;
			CompletedExecutions = 0;
			// Must run before the loop, because CreateExecutionModelCombination reads
			// InternalNodeNr for the wind merge node.
			SetUpInternalNodeNrAndExternalNodeName();
			foreach (var combination in Model.WaveWindCombination)
			{
				if (!selectedOnly || combination.Selected)
				{
					// Progress is set to Math.PI, about 3.14, and keeps that value until the job's
					// first event overwrites it.
					combination.Progress = Math.PI;
					combination.JobStatus = "Scheduled...";
					Console.WriteLine("Starting job: {0} Windfile: {1} Dir: {2} Speed: {3} Hs: {4} Tz: {5} Start: {6} Stop: {7} Prob: {8}", combination.UniqueId, combination.WindInputFile, combination.MainWaveDirection, combination.WindSpeed, combination.WaveHeight, combination.ZeroCrossingPeriod, combination.OffsetTime, combination.FatigueStopTime, combination.NumberofOccurrences);
					// The working folder is generated or reused through the same helper that
					// CreateExecutionModelCombination later calls, so the folder cleared here is
					// the one the job runs in.
					RemoveAllFilesExceptSinAndSifFromDirectory(FileHelper.FileHelper.GenerateFolderNameForLoadcaseOrTakeExistingIfExists(ProjectFolderPath, combination));
					RunThisCombination(combination);
				}
			}
			// The started count is the size of TasksInExecution after the loop. The completion
			// e-mail fires only when CompletedExecutions reaches this number.
			StartedExcecutions = TasksInExecution.Count;
			ActualStatus = string.Format("Processing {0} wave/wind combinations.", TasksInExecution.Count);
		}

		/// <summary>
		/// Returns false when no loadcase could be built, or when anything throws while the job is
		/// created, run or registered. In either failure case the exception text goes to both the
		/// status bar and the row.
		/// </summary>
		public bool RunThisCombination(SesamWindExtensionSetUpWaveWindCombination combination)
		{
			try
			{
				var execModelCombination = CreateExecutionModelCombination(Model.ProjectSettings, combination);

				if (execModelCombination == null)
					return false;

				// Every combination uses the first task definition.
				var taskDefinition = WindAnalysisJob.TaskDefinitions[0];

				// The job's id names its working folder: the combination's folder in the project.
				var t = new WindAnalysisJob(taskDefinition, Path.GetFileName(execModelCombination.WorkingDirectory), execModelCombination)
				{
					ProjectFolderPath = ProjectFolderPath
				};
				// The handler is attached before Run so that state changes raised while starting
				// still reach the grid row.
				t.PropertyChanged += analysisJob_PropertyChanged;
				t.Run();

				if (TasksInExecution != null)
				{
					Console.WriteLine("Adding new job: " + t.JobId + " - " + t);
					// Jobs are keyed by JobId. The event handler removes the same key when a job
					// completes, faults or is cancelled.
					TasksInExecution.Add(t.JobId, t);
				}
				else
				{
					Console.WriteLine("RunThisCombination TasksInExecution == null");
				}
				return true;
			}
			catch (Exception ex)
			{
				ActualStatus = string.Format("Exception occurred in: {0}: {1}", MethodBase.GetCurrentMethod(), ex);
				Console.WriteLine("Exception occurred in: {0}: {1}", MethodBase.GetCurrentMethod(), ex);
				combination.JobStatus = string.Format("Exception occurred in: {0}: {1}", MethodBase.GetCurrentMethod(), ex);
			    return false;
			}
		}

		/// <summary>
		/// Runs for every job event. It finds the grid row through the job's UniqueId, then updates
		/// that row's JobStatus and Progress, the status bar and the running-job bookkeeping.
		/// </summary>
		void analysisJob_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			SesamWindExtensionSetUpWaveWindCombination changedWaveWindCombination = GetCombinationThatChanged(sender);
			if (changedWaveWindCombination == null)
				return;

			if (e is JobEvent)
			{
				TaskExecutionEvent latestEvent = ((JobEvent) e).ExecutionEvent;
				switch (latestEvent.EventType)
				{
					case TaskExecutionEventType.Progress:
						Log.DebugFormat("TaskExecutionEventType.Progress: {0}", ((JobEvent) e).ExecutionEvent.Progress);
						// The event's Progress is multiplied by 100 for the grid, so 0.42 shows as
						// 42.
						changedWaveWindCombination.Progress = ((JobEvent) e).ExecutionEvent.Progress*100;
						break;
					case TaskExecutionEventType.StateChange:
						Log.DebugFormat("TaskExecutionEventType.StateChange: {0}", latestEvent.JobState);

						// A completed job has three outcomes. It reaches 100 when a result file
						// exists and is not locked. It reaches 90 with a "no Framework result"
						// note when Framework was not requested and no result exists. Otherwise,
						// when Framework was requested but produced nothing or the file is still
						// locked, it reaches 90 with an error status.
						if (latestEvent.JobState == TaskExecutionJobState.Complete)
						{
							// A job leaves TasksInExecution on Complete, Faulted or Cancelled.
							// This count drives CanRunSelectedWindWaveCombinations and the exit
							// and cancel commands.
							TasksInExecution.Remove(((JobEvent) e).Job.JobId);
							CompletedExecutions += 1;
							if (GALDALOR.Sesam.Wind.Helpers.FileHelper.FrameworkResultFileExits(((JobEvent) e).Job.Loadcase) &&
							    !GALDALOR.Sesam.Wind.Helpers.FileHelper.IsFileLocked(((JobEvent) e).Job.Loadcase))
							{
								if (PlaySounds)
									SystemSounds.Asterisk.Play();
								changedWaveWindCombination.JobStatus =
									string.Format("Completed at {0:HH:mm:ss}", WaveWindCombinationCompletionTime(((JobEvent) e).Job.Loadcase.UniqueId));

								ActualStatus = string.Format("Completed at {0:HH:mm:ss} Job Folder: {1}", WaveWindCombinationCompletionTime(((JobEvent) e).Job.Loadcase.UniqueId), ((JobEvent)e).Job.Loadcase.UniqueId);

								changedWaveWindCombination.Progress = 100;
								OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
							}
							else if (!ShallRunFramework && !GALDALOR.Sesam.Wind.Helpers.FileHelper.FrameworkResultFileExits(((JobEvent) e).Job.Loadcase))
							{
								if (PlaySounds)
									SystemSounds.Asterisk.Play();
								changedWaveWindCombination.JobStatus =
									string.Format("Completed at {0:HH:mm:ss} but no Framework result file created.",
										WaveWindCombinationCompletionTime(((JobEvent) e).Job.Loadcase.UniqueId));
								ActualStatus = string.Format("Completed at {0:HH:mm:ss} Job Folder: {1}", WaveWindCombinationCompletionTime(((JobEvent) e).Job.Loadcase.UniqueId), ((JobEvent) e).Job.Loadcase.UniqueId);
								changedWaveWindCombination.Progress = 90;
								OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
							}
							else
							{
								if (PlaySounds)
									SystemSounds.Hand.Play();
								changedWaveWindCombination.JobStatus =
									string.Format("Completed with error at {0:HH:mm:ss}, no result file found in folder. Check Framework.mlg",
										((JobEvent) e).ExecutionEvent.Time);
								changedWaveWindCombination.Progress = 90;
								OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
							}
						}
					    else if (latestEvent.JobState == TaskExecutionJobState.Faulted)
						{
							if (PlaySounds)
								SystemSounds.Hand.Play();
							TasksInExecution.Remove(((JobEvent) e).Job.JobId);
							CompletedExecutions += 1;
							changedWaveWindCombination.JobStatus =
								string.Format("{0} at {1:HH:mm} Message: {2}", latestEvent.JobState, ((JobEvent) e).ExecutionEvent.Time,
									GetFirstLineOfString(((JobEvent) e).ExecutionEvent.ErrorInfo.Message));
							ActualStatus = ((JobEvent) e).ExecutionEvent.ErrorInfo.Message;
							Log.ErrorFormat("Excecution faulted at {2:HH:mm} minutes. Message: {0},\n Exception: {1}",
								((JobEvent) e).ExecutionEvent.ErrorInfo.Message, ((JobEvent) e).ExecutionEvent.ErrorInfo.Exception,
								((JobEvent) e).ExecutionEvent.Time);
							Console.WriteLine("Excecution faulted at {2:HH:mm} minutes. Message: {0},\n Exception: {1}",
								((JobEvent) e).ExecutionEvent.ErrorInfo.Message, ((JobEvent) e).ExecutionEvent.ErrorInfo.Exception,
								((JobEvent) e).ExecutionEvent.Time);
							OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
						}
						else if (latestEvent.JobState == TaskExecutionJobState.Cancelled)
						{
							if (PlaySounds)
								SystemSounds.Beep.Play();
							changedWaveWindCombination.JobStatus = string.Format("Cancelled at {0:HH:mm}", ((JobEvent) e).ExecutionEvent.Time);

							TasksInExecution.Remove(((JobEvent) e).Job.JobId);
							CompletedExecutions += 1;
							OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
						}
						else if (latestEvent.JobState == TaskExecutionJobState.Cancelling)
						{
							changedWaveWindCombination.JobStatus = "Cancelling...";
						}
						else if (latestEvent.JobState == TaskExecutionJobState.Processing)
						{
							changedWaveWindCombination.JobStatus = "Processing...";
							changedWaveWindCombination.Progress = ((JobEvent) e).ExecutionEvent.Progress*100;
							// A Processing event reporting zero progress shows as 5 percent.
							if (Math.Abs(changedWaveWindCombination.Progress - (0.0)) < 0.000001)
							{
								changedWaveWindCombination.Progress = 5;
							}
							OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
						}
						else if (latestEvent.JobState == TaskExecutionJobState.Created)
						{
							changedWaveWindCombination.JobStatus = "Created...";
							changedWaveWindCombination.Progress = ((JobEvent) e).ExecutionEvent.Progress*100;
							OnPropertyChanged(() => ReadyToStartNewProcessEnabled);
						}
						// The run has ended when its last job has left TasksInExecution: the e-mail
						// notice sends the status of each combination the run started.
						if (TasksInExecution.Count == 0 && CompletedExecutions > 0 && CompletedExecutions == StartedExcecutions && EMailNotification)
						{
							ActualStatus = MailSender.GMail.Send(EMailAddress, string.Join(Environment.NewLine,
								_waveWindCombinationLookup.Values.Where(x => !_runSelectedOnly || x.Selected).Select(x => string.Format("{0} {1}: {2}", x.Name, x.UniqueId, x.JobStatus))));
						}
						break;
					case TaskExecutionEventType.TaskStatusChanged:
						// JobStatus takes the message even when it is null. The status bar is
						// updated only for a non-null message.
						changedWaveWindCombination.JobStatus = ((JobEvent) e).ExecutionEvent.Message;
						Log.DebugFormat("TaskExecutionEventType.TaskStatusChange: {0}", ((JobEvent) e).ExecutionEvent.Message);
						if (((JobEvent) e).ExecutionEvent.Message != null)
							ActualStatus = string.Format("Status changed: {0}", ((JobEvent) e).ExecutionEvent.Message);
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Values above 1 are returned as plain numbers. Otherwise a 41-character bar is built with
		/// '#' wherever progress*40 &gt; i, and a centred label such as " 50% " replaces the
		/// characters just before index 23. For 0.5 this gives 18 '#', " 50% " and 17 dots between
		/// the brackets. The character at index 40 is never shown.
		/// </summary>
		public string GetProgressBar(double progress)
		{
			if (progress > 1)
				return progress.ToString();
			string progressText = "";
			for (int i = 0; i <= 40; i++)
			{
				string symbol = ((progress*40 > i) ? "#" : ".");
				progressText += symbol;
			}
			// The format item "{00:0}" is argument 0 with format "0", so the percentage is rounded
			// to a whole number: 0.456 becomes "46".
			string perCent = " " + string.Format("{00:0}", progress*100) + "% ";
			string before = progressText.Substring(0, 23 - perCent.Length);
			string after = progressText.Substring(23, 17);
			var fullSting = before + perCent + after;
			return "[" + fullSting + "]";
		}

		public SesamWindExtensionSetUpWaveWindCombination GetCombinationThatChanged(object sender)
		{
			// The cast throws InvalidCastException if sender is not a WindAnalysisJob.
			WindAnalysisJob analysisjob = (WindAnalysisJob) sender;
			// This throws KeyNotFoundException if the job's UniqueId is not in the lookup. The lookup is
			// only rebuilt in UpdateModelWithWaveWindCombinationPartToGrid.
			return _waveWindCombinationLookup[analysisjob.Loadcase.UniqueId];
		}

		/// <summary>
		/// Create a SesamWindLoadcase.
		/// </summary>
		/// <param name="projectSettings"></param>
		/// <param name="combination"></param>
		/// <returns></returns>
		public SesamWindLoadcase CreateExecutionModelCombination(SesamWindExtensionSetUpProjectSettings projectSettings,
			SesamWindExtensionSetUpWaveWindCombination combination, int rowNumber = 0)
		{
			// Builds the execution description for one combination. The inner Model reuses the
			// current Model.ProjectSettings object, not the projectSettings argument.
			// LoadCaseNumber, Depth, BelowMud and StructureFile come from the argument, while the
			// time and seastate values come from view-model properties, so those properties must
			// already reflect the settings, as UpdateGuiProperties ensures.
			if (combination == null)
			{
				ActualStatus = "Please check the input: combination == null";
				return null;
			}

			// A non-empty ResultInputFile turns off every preprocessing step and leaves only
			// RunFramework. Without one, Sestra runs plain when Splice is off. The reduction,
			// Gensod, Splice and retracking steps need both Splice and Sestra, and pile soil needs
			// only Splice. Example: Splice on and Sestra off gives RunPileSoil true with the rest
			// of that chain false.
			return new SesamWindLoadcase
			{
				Model = new SesamWindExtensionSetUp { ProjectSettings = Model.ProjectSettings },
				Combination = combination,
				DoStressStiffening = ShallDoStressStiffening,
				StressStiffeningLoadCaseNumber = StressStiffeningLoadCase,
				IncludeSelfWeight = IncludeSelfWeight,
				Gravity = Gravity,
				RunWajac = string.IsNullOrEmpty(combination.ResultInputFile) && ShallRunWajac,
				RunMerger = string.IsNullOrEmpty(combination.ResultInputFile) && ShallRunMerger,
				DoDynamicAnalysis = DoDynamicAnalysis,
				DoDynamicanalysisModelSuperPosition = DoDynamicAnalysisModalSuperposition,
				DeleteIntermediateFiles = DeleteIntermediateFiles,
				NumberOfEigenvaluesUsedForModalSuperPosition = NumberOfEigenvaluesUsedForModalSuperPosition,
				RunSestra = string.IsNullOrEmpty(combination.ResultInputFile) && ShallRunSestra && !ShallRunSplice,
				RunSestraReduction = string.IsNullOrEmpty(combination.ResultInputFile) && ShallRunSplice && ShallRunSestra,
				RunPileSoil = string.IsNullOrEmpty(combination.ResultInputFile) && ShallRunSplice,
				RunGensod = string.IsNullOrEmpty(combination.ResultInputFile) && ShallRunSplice && ShallRunSestra,
				RunSplice = string.IsNullOrEmpty(combination.ResultInputFile) && ShallRunSplice && ShallRunSestra,
				RunSestraRetracking = string.IsNullOrEmpty(combination.ResultInputFile) && ShallRunSplice && ShallRunSestra,
				RunFramework = ShallRunFramework,
				UniqueId = combination.UniqueId,
				ProjectDirectory = ProjectFolderPath,
				WorkingDirectory = FileHelper.FileHelper.GenerateFolderNameForLoadcaseOrTakeExistingIfExists(ProjectFolderPath, combination),
				RelativeStructureFilePath = projectSettings.StructureFile,
				PeakEnhancement = combination.Gamma,
				WaveSeed = combination.WaveSeed,
				WaveDirection = combination.MainWaveDirection,
				WindSpeed = combination.WindSpeed,
				OffsetTime = combination.OffsetTime,
				NumberOfOccurrences = combination.NumberofOccurrences,
				RowNumber = rowNumber,
				Progress = 0.0,
				WajacContext = new WajacExecutionContext()
				{
					WaveLoadCaseNumber = projectSettings.LoadCaseNumber,
					SeastateSimlength = SeastateSimlength,
					SmallestWavePeriod = SmallestWavePeriod,
					TimeStep = TimeStep,
					Depth = projectSettings.Depth,
					BelowMud = projectSettings.BelowMud,
					WaveHeight = combination.WaveHeight,
					ZeroCrossingPeriod = combination.ZeroCrossingPeriod,
					Gamma = combination.Gamma
				},
				WindLoadFile = combination.WindInputFile,
				WindLoadDirection = combination.WindDirection,
				WindMergeData = new WindMergeContext()
				{
					IdOfNodeWhereWindForcesShallBeApplied = InternalNodeNr,
					TimeIncrement = TimeIncrement,
					FemFileNumber = 1
				}
			};
		}

		/// <summary>
		/// Rebuilds the grid collection from Model.WaveWindCombination, marking rows that already
		/// have a .sin file as completed. Rows with a ResultInputFile have WindInputFile cleared in
		/// the model itself. The UniqueId lookup is always rebuilt at the end. ToDictionary throws
		/// ArgumentException if two rows share a UniqueId and ArgumentNullException if one is null.
		/// </summary>
		public void UpdateModelWithWaveWindCombinationPartToGrid()
		{
			Log.DebugFormat("Start: {0}", MethodBase.GetCurrentMethod());

			if (Model != null && WaveWindCombinations != null)
			{
				WaveWindCombinations.Clear();
				if (Model.WaveWindCombination != null && Model.WaveWindCombination.Length > 0)
				{
					foreach (SesamWindExtensionSetUpWaveWindCombination combination in Model.WaveWindCombination)
					{
						// Contains stops the same combination from being added twice when the
						// array lists it more than once.
						if (!WaveWindCombinations.Contains(combination))
						{
							DateTime? mainWindowsJobStatus = GetLastWaveWindCompletionDateTimeForSinFile(combination.UniqueId);
							if (mainWindowsJobStatus != null)
							{
								combination.Progress = 100;
								combination.JobStatus = string.Format("{0} {1}", "Completed on", mainWindowsJobStatus);
							}
							if (!string.IsNullOrEmpty(combination.ResultInputFile))
							{
								combination.WindInputFile = "";
							}
							WaveWindCombinations.Add(combination);
						}
					}
				}
			}
			OnPropertyChanged(() => WaveWindCombinations);
			_waveWindCombinationLookup = WaveWindCombinations.ToDictionary(c => c.UniqueId);
		}

		/// <summary>
		/// Unlike GetNewWaveWindCombination, only the id and the two file names are set. Every
		/// other value, including WaveSeed, is left as the type's constructor gives it.
		/// </summary>
		public static SesamWindExtensionSetUpWaveWindCombination GetNewEmptyWaveWindCombination()
		{
			var uniqueId = Guid.NewGuid().ToString();
			return new SesamWindExtensionSetUpWaveWindCombination
			{
				UniqueId = uniqueId,
				WindInputFile = "",
				ResultInputFile = ""
			};
		}

		/// <summary>
		/// Falls back to the current time when no .sin file time can be found, so the result is
		/// never actually null.
		/// </summary>
		private DateTime? WaveWindCombinationCompletionTime(string uniqueId)
		{
			var returnValue = DateTime.Now;
			var sinTime = GetLastWaveWindCompletionDateTimeForSinFile(uniqueId);
			return sinTime ?? returnValue;
		}

		/// <summary>
		/// Finds the combination's folder by its UniqueId and returns the last write time of its
		/// .sin file. It returns null when no .sin file name comes back or when anything throws,
		/// for example a missing folder.
		/// </summary>
		public DateTime? GetLastWaveWindCompletionDateTimeForSinFile(string uniqueId)
		{
			try
			{
				var currentDirectory = FolderHelper.FindFolder.ThatContainsThisText(ProjectFolderPath, uniqueId);
				var fileWithoutCompletePath = GetFileNameOfSinFile(currentDirectory);

				return fileWithoutCompletePath == String.Empty ? default(DateTime?) : File.GetLastWriteTime(Path.Combine(currentDirectory, fileWithoutCompletePath));
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Writes the grid back into Model. Model rows whose UniqueId is no longer in the grid get
		/// their folder deleted and are added to DeletedWaveWindCombinations. Directions are
		/// normalized into 0..360 for wave and -360..360 for wind. The model array is then rebuilt
		/// in grid order, or set to null when the grid is empty.
		/// </summary>
		public void UpdateModelWithWaveWindCombinationPartFromGrid()
		{
			Log.DebugFormat("{0}", MethodBase.GetCurrentMethod());
			if (Model != null)
			{
				if (Model.WaveWindCombination != null && Model.WaveWindCombination.Length > 0)
				{
					foreach (SesamWindExtensionSetUpWaveWindCombination combinationInTheModel in Model.WaveWindCombination)
					{
						if (!WaveWindCombinations.Any(combinationInTheGUI => combinationInTheModel.UniqueId == combinationInTheGUI.UniqueId))
						{
							DeleteWaveWindCombinationFolder(combinationInTheModel.UniqueId);
							DeletedWaveWindCombinations.Add(combinationInTheModel);
						}
						combinationInTheModel.MainWaveDirection = InputCheck.GetMainWaveDirectionBetween0and360(combinationInTheModel.MainWaveDirection);
						combinationInTheModel.WindDirection = InputCheck.GetWindDirectionBetweenMinus360and360(combinationInTheModel.WindDirection);
					}
				}
				if (WaveWindCombinations.Count == 0)
				{
					Model.WaveWindCombination = null;
					return;
				}
				Model.WaveWindCombination = new SesamWindExtensionSetUpWaveWindCombination[WaveWindCombinations.Count];
				for (int i = 0; i < WaveWindCombinations.Count; i++)
				{
					if (String.IsNullOrEmpty(WaveWindCombinations[i].UniqueId))
					{
						// Rows without an id get a new GUID here. The lookup is not rebuilt in
						// this method, so such rows are unknown to job events until
						// UpdateModelWithWaveWindCombinationPartToGrid runs.
						WaveWindCombinations[i].UniqueId = Guid.NewGuid().ToString();
					}
					WaveWindCombinations[i].MainWaveDirection = InputCheck.GetMainWaveDirectionBetween0and360(WaveWindCombinations[i].MainWaveDirection);
					WaveWindCombinations[i].WindDirection = InputCheck.GetWindDirectionBetweenMinus360and360(WaveWindCombinations[i].WindDirection);
					Model.WaveWindCombination[i] = WaveWindCombinations[i];
				}
			}
		}

		public ICommand PasteFromClipboardToWaveWindCombinationGridCommand { get; private set; }

		public bool CanRunPasteFromClipboardToWaveWindCombinationGridCommand()
		{
			// Paste is always enabled. An empty or non-text clipboard is handled inside the paste
			// method.
			return true;
		}

		public void PasteFromClipboardToWaveWindCombinationGrid()
		{
			try
			{
				// A clipboard without text makes GetData return null, so ToString throws. That
				// exception, like any clipboard failure, is only logged at debug level.
				var retrievedData = System.Windows.Clipboard.GetData(DataFormats.Text).ToString();
				if (!String.IsNullOrEmpty(retrievedData))
				{
					PasteFromClipboard(retrievedData);
				}
			}
			catch (Exception ex)
			{
				Log.DebugFormat("{0} Exception: {1}", MethodBase.GetCurrentMethod(), ex);
			}
		}

		/// <summary>
		/// Parses tab-separated lines into new combinations and appends them after the existing
		/// ones. Returns true for any non-empty input, even input such as "\n\n" that yields no
		/// rows.
		/// </summary>
		public bool PasteFromClipboard(String data)
		{
			if (!String.IsNullOrEmpty(data))
			{
				data = data.Replace("\r", "");
				string[] lines = data.Split('\n');
				List<SesamWindExtensionSetUpWaveWindCombination> combinations = new List<SesamWindExtensionSetUpWaveWindCombination>();
				foreach (string line in lines)
				{
					if (!string.IsNullOrEmpty(line))
					{
						// Column 0 is ignored. Columns 1 and 2 are file names, and columns 3 to 12
						// are numbers in the order of the cases below. Columns after 12 are
						// skipped. Example: "x\tres.txt\t\t12.5" sets ResultInputFile "res.txt",
						// an empty WindInputFile and WindSpeed 12.5.
						string[] sArray = line.Split('\t');
						SesamWindExtensionSetUpWaveWindCombination combination = GetNewWaveWindCombination();
						for (int i = 0; i < sArray.Length; i++)
						{
							Double doubleValue;
							int intValue;
							// TryParse uses the current culture and leaves 0 when it fails, so a
							// present but unparsable cell overwrites a default with 0. WaveSeed 1,
							// for instance, becomes 0.
							double.TryParse(sArray[i], out doubleValue);
							int.TryParse(sArray[i], out intValue);
							switch (i)
							{
								case 1: combination.ResultInputFile = sArray[i]; break;
								case 2: combination.WindInputFile = sArray[i]; break;
								case 3: combination.WindSpeed = doubleValue; break;
								case 4: combination.WindDirection = doubleValue; break;
								case 10: combination.OffsetTime = doubleValue; break;
								case 11: combination.FatigueStopTime = doubleValue; break;
								case 6: combination.WaveHeight = doubleValue; break;
								case 7: combination.ZeroCrossingPeriod = doubleValue; break;
								case 8: combination.Gamma = doubleValue; break;
								case 9: combination.WaveSeed = doubleValue; break;
								case 5: combination.MainWaveDirection = doubleValue; break;
								case 12: combination.NumberofOccurrences = doubleValue; break;
							}
						}
						combinations.Add(combination);
					}
				}
				if (combinations.Count > 0)
				{
					AddWaveWindToTheEndOfList(combinations);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Existing combinations are taken from Model, not from the grid, and placed before the new
		/// ones. The model array is then replaced and the grid and lookup are rebuilt.
		/// </summary>
		private void AddWaveWindToTheEndOfList(List<SesamWindExtensionSetUpWaveWindCombination> combinations)
		{
			if (Model.WaveWindCombination != null && Model.WaveWindCombination.Length > 0)
			{
				combinations.InsertRange(0, Model.WaveWindCombination);
			}
			Model.WaveWindCombination = combinations.ToArray();
			UpdateModelWithWaveWindCombinationPartToGrid();
		}

		public void AddNewRowToDataGrid(SesamWindExtensionSetUpWaveWindCombination newCombination)
		{
			List<SesamWindExtensionSetUpWaveWindCombination> combinations = new List<SesamWindExtensionSetUpWaveWindCombination> {newCombination};
			AddWaveWindToTheEndOfList(combinations);
		}

		public void SetAllWaveWindCombinationsSelected(bool selected)
		{
			foreach (var combination in WaveWindCombinations)
			{
				combination.Selected = selected;
			}
			// Writing back also deletes the folders of model rows that are no longer in the grid.
			UpdateModelWithWaveWindCombinationPartFromGrid();
		}

		/// <summary>
		/// Rows with a result file get the requested value and all other rows get the opposite.
		/// With true, finished rows become selected and unfinished rows unselected.
		/// </summary>
		public void SetAllWaveWindCombinationsWithResultsSelected(bool selected)
		{
			foreach (var combination in WaveWindCombinations)
			{
				if (FolderContainsResultFile(FileHelper.FileHelper.GenerateFolderNameForLoadcaseOrTakeExistingIfExists(ProjectFolderPath, combination)))
				{
					combination.Selected = selected;
				}
				else
				{
					combination.Selected = !selected;
				}
			}
			UpdateModelWithWaveWindCombinationPartFromGrid();
		}

		/// <summary>
		/// Walks the rows in grid order and selects at most 10 that are neither selected nor
		/// finished. Rows that are already selected are left as they are.
		/// </summary>
		public void SetNext10UnselectedWithoutResultsToSelected()
		{
			var numberOfSelectionsDone = 0;
			foreach (var combination in WaveWindCombinations)
			{
				if (numberOfSelectionsDone >= 10) break;
				if (!combination.Selected && !FolderContainsResultFile(FileHelper.FileHelper.GenerateFolderNameForLoadcaseOrTakeExistingIfExists(ProjectFolderPath, combination)))
				{
					combination.Selected = true;
					numberOfSelectionsDone++;
				}

			}
			UpdateModelWithWaveWindCombinationPartFromGrid();
		}

		/// <summary>
		/// Any exception while looking for the file counts as "no result".
		/// </summary>
		private bool FolderContainsResultFile(string folder)
		{
			try
			{
				return GetFileNameOfSinFile(folder) != String.Empty;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// An empty string from the helper means the folder has no .sin file, which is how
		/// FolderContainsResultFile and GetLastWaveWindCompletionDateTimeForSinFile use it.
		/// </summary>
		private string GetFileNameOfSinFile(string folder)
		{
			return GALDALOR.Sesam.Wind.Helpers.FileHelper.GetFrameworkOutPutFileSin(folder);
		}

		/// <summary>
		/// Removes spaces and round brackets, then splits on commas. Only exactly three parts are
		/// parsed, in invariant culture, so "(1.5, 2, -3)" becomes (1.5, 2, -3). Null input, the
		/// wrong number of parts or a parse failure yields (0,0,0), and only a parse failure also
		/// sets the status message.
		/// </summary>
		public Vector3D ConvertFromStringToVector(string input) //"Path3D <-45,0,5> <-45,-30,-2>"
		{
			Log.DebugFormat("{0} input: {1}", MethodBase.GetCurrentMethod(), input);
			if (input != null)
			{
				input = input.Replace(" ", "");
				input = Regex.Replace(input, @"\(|\)", "");
				string[] stringValues = Regex.Split(input, @" |,|, ");
				if (stringValues.Length == 3)
				{
					try
					{
						Vector3D returnVector = new Vector3D(Convert.ToDouble(stringValues[0], CultureInfo.InvariantCulture),
							Convert.ToDouble(stringValues[1], CultureInfo.InvariantCulture),
							Convert.ToDouble(stringValues[2], CultureInfo.InvariantCulture));
						Log.DebugFormat("Return: {0}, {1}, {2}", returnVector.X, returnVector.Y, returnVector.Z);
						return returnVector;
					}
					catch (Exception ex)
					{
						ActualStatus = string.Format("Exception when converting wind loads node coordinates: {0}", ex);
						Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
					}
				}
			}
			return new Vector3D(0, 0, 0);
		}

		/// <summary>
		/// Clamps the window top into the virtual screen. With a 1080 screen and an 800 window, top
		/// -10 gives 0, top 100 stays 100, and top 500 gives 280. A window taller than the screen
		/// is pinned to 0.
		/// </summary>
		public double SnapMainWindowTopValueInsideWindow(double mainWindowPositionTop, double virtualScreenHeight,
			double mainWindowSizeHeight)
		{
			if (mainWindowPositionTop < 0)
			{
				return 0;
			}
			if ((mainWindowPositionTop + mainWindowSizeHeight) <= virtualScreenHeight)
			{
				return mainWindowPositionTop;
			}
			if (mainWindowPositionTop + mainWindowSizeHeight > virtualScreenHeight && virtualScreenHeight - mainWindowSizeHeight < 0)
			{
				return 0;
			}
			return virtualScreenHeight - mainWindowSizeHeight;
		}

		/// <summary>
		/// Same clamping as the top value, applied to the left edge and width.
		/// </summary>
		public double SnapMainWindowLeftValueInsideWindow(double mainWindowPositionLeft, double virtualScreenWidth,
			double mainWindowSizeWidth)
		{
			if (mainWindowPositionLeft < 0)
			{
				return 0;
			}
			if ((mainWindowPositionLeft + mainWindowSizeWidth) <= virtualScreenWidth)
			{
				return mainWindowPositionLeft;
			}
			if (mainWindowPositionLeft + mainWindowSizeWidth > virtualScreenWidth && virtualScreenWidth - mainWindowSizeWidth < 0)
			{
				return 0;
			}
			return virtualScreenWidth - mainWindowSizeWidth;
		}

		/// <summary>
		/// Returns the smaller of window and screen height, so the window never exceeds the screen.
		/// </summary>
		public double GetMainWindowHeightValue(double mainWindowSizeHeight, double virtualScreenHeight)
		{
			return ((mainWindowSizeHeight <= virtualScreenHeight) ? mainWindowSizeHeight : virtualScreenHeight);
		}

		public double GetMainWindowWidthValue(double mainWindowSizeWidth, double virtualScreenWidth)
		{
			return ((mainWindowSizeWidth <= virtualScreenWidth) ? mainWindowSizeWidth : virtualScreenWidth);
		}

		/// <summary>
		/// Replaces only the last ordinal match, so ("a.b.c", ".", "_") gives "a.b_c". When find is
		/// absent, LastIndexOf returns -1 and Remove throws, so the source comes back unchanged.
		/// Null arguments are handled the same way.
		/// </summary>
		public static string ReplaceLastOccurrence(string source, string find, string replace)
		{
			try
			{
				int place = source.LastIndexOf(find, StringComparison.Ordinal);
				var result = source.Remove(place, find.Length).Insert(place, replace);
				return result;
			}
			catch
			{
				return source;
			}
		}

		/// <summary>
		/// Returns true when the version manager has a default entry for the application. A missing
		/// entry sets a warning status. An exception is only logged and also gives false.
		/// </summary>
		public bool ApplicationIsListedInAvm(string application)
		{
			try
			{
				if (AppVersionServiceLocator.Default.AppVersionSearcher.GetDefaultApplication(application) != null)
				{
					return true;
				}
				ActualStatus = string.Format("Warning: {0} not installed!", application);
				return false;
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Problem searching for application {0} in AVM.", application);
				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
				return false;
			}
		}

		/// <summary>
		/// Returns true only when the default install's version is strictly below 3.7.0: "3.6.9"
		/// gives true, while "3.7.0" and "3.7.1" give false. A missing entry or an unparsable
		/// version string gives false.
		/// </summary>
		public static bool IsFrameworkOlderOrSameAsVersion371(string application)
		{
			try
			{
				var frameworkVersion = new Version(
					AppVersionServiceLocator.Default.AppVersionSearcher.GetDefaultApplication(application).VersionNumber);
				var version370 = new Version("3.7.0");
				return (frameworkVersion < version370);
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("{0} {1}", MethodBase.GetCurrentMethod(), ex);
				return false;
			}
		}

		/// <summary>
		/// Returns "0.0.0" when the version manager lookup throws, so callers always get a
		/// version-shaped string in that case.
		/// </summary>
		private static string FrameworkVersionNumberFromAvm()
		{
			try
			{
				return AppVersionServiceLocator.Default.AppVersionSearcher.GetDefaultApplication("Framework").VersionNumber;
			}
			catch (Exception ex)
			{

				Log.ErrorFormat("Exception in:{0} => {1}", MethodBase.GetCurrentMethod(), ex);
				return "0.0.0";
			}
		}
	}
}
