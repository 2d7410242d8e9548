using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace SesamWindModel
{
	public static class ModelFileAccess
	{
		/// <summary>
		/// Saves the model to file.
		/// </summary>
		/// <param name="projectFile">string of filepath including filename</param>
		/// <param name="model">Model</param>
		/// <param name="statusText">string for status (passed as ref)</param>
		public static bool SerializeSetupFile(string projectFile, SesamWindExtensionSetUp model, ref string statusText)
		{
			try
			{
				// A null path returns false without throwing; an empty path throws and reaches the
				// general catch.
				if (projectFile != null)
				{
					XmlSerializer serializer = new XmlSerializer(typeof(SesamWindExtensionSetUp));
					// An existing file is overwritten, not appended to.
					StreamWriter writer = new StreamWriter(projectFile);
					serializer.Serialize(writer, model);
					// If we got this far, set the status text to Saved.
					writer.Close();
					statusText = $"Saved model to: {projectFile}";
					return true;
				}
				statusText = $"Exception in:{MethodBase.GetCurrentMethod()} => ProjectFile was null...";
				return false;
			}
			catch (UnauthorizedAccessException )
			{
				statusText = $"Cannot save to file: {projectFile} - Check permissions!";
				return false;
			}
			catch (Exception ex)
			{
				statusText = $"Cannot save model in folder:{projectFile} Exception: {ex}";
				return false;
			}
		}
	

		/// <summary>
		/// De-serializes the SesamWind Gui Model.
		/// </summary>
		/// <param name="projectFile">string of filepath including filename</param>
		/// <param name="model">Model</param>
		/// <param name="statusString">string for status (passed as ref)</param>
		public static bool DeserializeSetupFile(string projectFile, ref SesamWindExtensionSetUp model, ref string statusString)
		{
			try
			{
				XmlSerializer x = new XmlSerializer(typeof(SesamWindExtensionSetUp));
				using (StreamReader reader = new StreamReader(projectFile))
				{
					// The caller's model is assigned only when deserialization succeeds; on any
					// exception it keeps its prior value.
					model = (SesamWindExtensionSetUp)x.Deserialize(reader);
                }
				statusString = $"Read model from: {projectFile}";
				// A file that parses but has no ProjectSettings still replaces the caller's model,
				// yet returns false.
				return model.ProjectSettings != null;
			}
			catch (Exception ex)
			{
				if (ex is FileNotFoundException)
				{
					statusString = $"File: {projectFile} not found.";
				}
				else if (ex is DirectoryNotFoundException)
				{
					statusString = $"Coud not find directory: {projectFile}.";
				}
				else
				{
					// Every other failure lands here, including denied access, a null path and
					// malformed XML.
					statusString = $"Invalid or corrupt file: {projectFile}.";
				}
				return false;
			}
		}
		
	}
}
