/*
 * Migrates a slave project built against one SSC version onto this project's version and applies
 * predefined configurations to it. AdaptProject first runs RunSettingsMigration on the old project
 * and copies user ESI fragments, user files and applications only if that succeeds. Both
 * RunSettingsMigration overloads follow a chain of steps in _SettingsMigration from a source
 * version to this.Version. They apply each step's "new" and "delete" transforms to a separate list
 * of the source settings, then write the surviving values into _SlaveSettings. AddConfiguration
 * filters predefined configurations by their referenced SSC version, and ReloadApplicationFiles
 * and RemoveCurrentApplicationFiles regenerate or drop the selected application's generated files
 * in SlaveFiles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using ET9300Utilities.ApplicationHandler;

namespace ET9300Utilities.ET9300Project
{
	public partial class SlaveProject : AdminInstanceCheck
	{
		#region Methods

        /// <summary>
        /// Decides whether two ESI fragment nodes match. Null on either side or differing names
        /// give false; "Sm" and "Fmmu" nodes match only on identical InnerText; "Object" and
        /// "DataType" nodes never match, even when identical; any other pair with the same name
        /// matches regardless of content. For example, two "Sm" nodes with the same text give true,
        /// while two identical "Object" nodes give false.
        /// </summary>
        private bool IsFragmentEqual(XmlNode xCurNode, XmlNode xNewNode)
        {
            if ((xCurNode == null) || (xNewNode == null))
                return false;
            if (xCurNode.Name == xNewNode.Name)
            {
                if (xCurNode.Name == "Sm")
                    return (xCurNode.InnerText == xNewNode.InnerText);
                else if (xCurNode.Name == "Fmmu")
                    return (xCurNode.InnerText == xNewNode.InnerText);
                else if (xCurNode.Name == "Object")
                    return false;
                else if (xCurNode.Name == "DataType")
                    return false;
                else
                    return true;
            }
            return false;
        }
        
        /// <summary>
        /// Forwards to the array overload; a null collection adds nothing.
        /// </summary>
        private void AddConfigurations(PredefConfigCollection configurations)
		{
			if (configurations != null)
				AddConfigurations(configurations.ToArray());
		}
        /// <summary>
        /// Accepts a configuration only if its ReferencedSscVersion lies between
        /// PredefConfigSscVersion and Version, both bounds included; anything outside is dropped
        /// without notice. The versions are compared as strings through CompareTo, so the order is
        /// textual rather than numeric.
        /// </summary>
        public void AddConfiguration(PredefConfig config, Boolean applyConfig)
        {
            if (config == null)
                return;
            if (config.ReferencedSscVersion == null)
                return;
            if (config.ReferencedSscVersion.CompareTo(this.PredefConfigSscVersion) < 0)
                return;
            if (config.ReferencedSscVersion.CompareTo(this.Version) > 0)
                return;

            // The back-reference is set before the list is touched, so it is set even when an
            // existing entry is kept and this instance is not stored.
            config.Project = this;

            // IndexOf relies on PredefConfig's own equality. A matching entry is replaced in place
            // only when its ConfigurationVersion is lower than the incoming one, so an equal or
            // newer stored entry wins and keeps its position.
            int idx = Configurations.IndexOf(config);
            if (idx >= 0)
            {
                if (Configurations[idx].ConfigurationVersion.CompareTo(config.ConfigurationVersion) < 0)
                {
                    Configurations.RemoveAt(idx);
                    Configurations.Insert(idx, config);
                }
            }
            else
                Configurations.Add(config);

            // ApplyConfiguration runs whenever applyConfig is set, including when the list kept an
            // older-or-equal existing entry instead of this one.
            if (applyConfig)
                config.ApplyConfiguration(null);
        }
        /// <summary>
        /// All configurations are ignored when the array is null or PredefConfigSscVersion is
        /// empty, because that bound is needed by AddConfiguration's range check; each one is added
        /// without being applied.
        /// </summary>
        private void AddConfigurations(PredefConfig[] configurations)
        {
            if (configurations == null)
                return;
            if (String.IsNullOrEmpty(this.PredefConfigSscVersion))
                return;
            foreach (PredefConfig config in configurations)
                AddConfiguration(config, false);
        }

		/// <summary>
		/// Moves the content of currentproject into this project. A failed settings migration
		/// returns at once, before any fragment, file or application is copied. The result returned
		/// is the one from the settings migration, so its Steps, flags and text describe that
		/// migration.
		/// </summary>
		public MigrationResult AdaptProject(SlaveProject currentproject)
		{
            // MigrationResult is assigned field by field without a constructor, so every field is
            // set here before the struct can be returned for a null argument.
            MigrationResult result;
            result.succeed = false;
			result.Steps = 0;
			result.ResultText = "Failed";
            result.HwInterfaceChanged = false;
            result.ApplInterfaceChanged = false;

			if (currentproject == null)
				return result;

            SendUserInformation("Adapt Settings to new SSC version");
            result = RunSettingsMigration(currentproject);

			// Because RunSettingsMigration reports failure when both versions are equal, adapting
			// a project with the same version also stops here.
			if(!result.succeed)
			{
				SendUserInformation("Adapt settings to new project failed. Update project abort");
				return result;
			}

			SendUserInformation("Adapt user specific ESI fragments");
			// Only fragments flagged as user fragments are carried over; the others are expected
			// to come from the new version's ESI.
			foreach ( EsiFragment frag in currentproject.EsiFragments )
			{
				if (frag.bUserFragment)
				{
					AddESIFragment(frag);
				}
			}

            SendUserInformation("Get user specific files");
            foreach (SlaveFile file in currentproject.SlaveFiles)
            {
                // Only files flagged UserFile move over, and a name already present in the new
                // project wins: the old file is skipped with a message, not renamed or merged.
                if (file.Flags.HasFlag(FileFlags.UserFile))
                {
                    if (SlaveFiles.Contains(file.Name))
                    {
                        SendUserInformation("File \"" + file.Name + "\" can not be added to new project. File with same name already exists");
                    }
                    else
                    {
                        // The file goes into the backing field _SlaveFiles directly instead of
                        // through the SlaveFiles property.
                        this._SlaveFiles.Add(file);
                    }
                }
            }

            // Applications are appended to any already present, created first if the collection is
            // null, and the old selection is carried over unchanged.
            if (currentproject.Applications != null)
            {
                if (Applications == null)
                    Applications = new SlaveApplicationCollection();
                foreach (SlaveApplication appl in currentproject.Applications)
                {
                    Applications.Add(appl);
                }
                SelectedApplication = currentproject.SelectedApplication;
            }
			SendUserInformation("Adaption successful");
			return result;
		}

        /// <summary>
        /// Migrates srcProject's settings into this project. srcProject must not be null, since its
        /// version and settings are read before any check. The result starts as a failure with a
        /// "not defined" text and becomes a success only after every step in the chain has been
        /// applied and written back.
        /// </summary>
        internal MigrationResult RunSettingsMigration(SlaveProject srcProject)
        {
            MigrationResult result;
            result.ApplInterfaceChanged = false;
            result.HwInterfaceChanged = false;
            result.succeed = false;
            result.ResultText = "Settings adaption from " + srcProject.Version + " to " + this.Version + " not defined.";
            String ChangeText = String.Empty;
            // The settings are copied into a separate list, so adding and removing entries during
            // the transforms leaves srcProject.SlaveSettings untouched.
            SlaveSetting[] srcSettings = new SlaveSetting[srcProject.SlaveSettings.Count];
            srcProject.SlaveSettings.CopyTo(srcSettings, 0);
            List<SlaveSetting> orgSettingList = srcSettings.ToList();
            result.Steps = 0;
            // Equal versions, or a missing chain (also a configuration without a Migrations element),
            // leave the result as not succeeded, with the text "not defined".
            if ((srcProject.Version != this.Version) && (_SettingsMigration != null) && (_SettingsMigration.IsMigrationDefined(srcProject.Version, this.Version)))
            {
                    //From Source version to New version the adaption of settings is necessary
                    SettingMigration curMigration = null;
                    // Each pass scans _SettingsMigration from index 0 for the next step: first one
                    // whose From equals the source version, then one whose From equals the
                    // previous step's To. The pass ends at the break after a step is applied, and
                    // the loop stops once a step's To equals this.Version. For example, with steps
                    // 5.10->5.11 and 5.11->5.12, source 5.10 and target 5.12, two passes run and
                    // Steps ends at 2.
                    do
                    {
                        for (int migrid = 0; migrid < _SettingsMigration.Count; migrid++)
                        {
                            // While curMigration is null, a non-matching From is skipped here and
                            // a matching one satisfies the first clause below, so curMigration.To
                            // is only evaluated once a step has been chosen.
                            if ((curMigration == null) && (!_SettingsMigration[migrid].From.Equals(srcProject.Version)))
                                continue;
                            else if (
                                ((curMigration == null) && (_SettingsMigration[migrid].From.Equals(srcProject.Version))) ||
                                ((curMigration.To.Equals(_SettingsMigration[migrid].From)))
                                )
                            {
                                curMigration = _SettingsMigration[migrid];

                                // The interface-changed flags only ever go from false to true, so
                                // the result reports a change if any step in the chain declares
                                // one.
                                Boolean migrationsuccessful = false;
                                //Check for IF changed flags
                                if ((result.HwInterfaceChanged == false) && (_SettingsMigration[migrid].HwInterfaceChanged == true))
                                    result.HwInterfaceChanged = true;
                                if ((result.ApplInterfaceChanged == false) && (_SettingsMigration[migrid].ApplInterfaceChanged == true))
                                    result.ApplInterfaceChanged = true;
                                // Info texts accumulate across steps, each preceded by a newline
                                // and its "From -> To" line, for example "\n5.10 -> 5.11\n"
                                // followed by the info text.
                                if (!String.IsNullOrEmpty(_SettingsMigration[migrid].InfoText))
                                {
                                    ChangeText = ChangeText + Environment.NewLine +
                                        _SettingsMigration[migrid].From + " -> " + _SettingsMigration[migrid].To + Environment.NewLine +
                                        _SettingsMigration[migrid].InfoText;
                                }

                                // Each child node is one transform and needs both a CodeDefine and
                                // a Type attribute. A missing attribute or a Type other than "new"
                                // or "delete" leaves migrationsuccessful false, which ends the
                                // transform loop and fails the whole migration.
                                if (curMigration.SettingsNode != null)
                                {
                                    foreach (XmlNode transformnode in curMigration.SettingsNode.ChildNodes)
                                    {
                                        migrationsuccessful = false;
                                        XmlAttribute transformAttribute = null;
                                        transformAttribute = transformnode.Attributes["CodeDefine"];
                                        if (transformAttribute != null)
                                        {
                                            String CodeDefine = transformAttribute.Value;

                                            transformAttribute = transformnode.Attributes["Type"];
                                            if (transformAttribute != null)
                                            {
                                                if (transformAttribute.Value.Equals("new"))
                                                {
                                                    SlaveSetting NewSetting = new SlaveSetting(null, transformnode);
                                                    // The new setting's value is evaluated against the
                                                    // source project's defines. The transform counts as
                                                    // done only if this yields a non-empty name and a
                                                    // non-null value.
                                                    NewSetting.CalculateValue(null, srcProject.SlaveSettings.DefineCollection, true);
                                                    if (
                                                        (!String.IsNullOrEmpty(NewSetting.Name)) &&
                                                        (NewSetting.Value != null)
                                                        )
                                                    {
                                                        // The new setting is appended even if one with that
                                                        // name already exists in the list. The write-back
                                                        // walks the list in order, so the later entry's
                                                        // value is the one that remains.
                                                        orgSettingList.Add(NewSetting);
                                                        migrationsuccessful = true;
                                                    }
                                                }
                                                else if (transformAttribute.Value.Equals("delete"))
                                                {
                                                    //Setting exists in Old configuration, but doesn't exists in new product variant, if SettingProperty was set to OPTIONAL
                                                    int delsettingidx = -1;
                                                    // Only the first setting whose Name equals
                                                    // CodeDefine is removed. A delete that finds nothing
                                                    // still counts as successful.
                                                    for (int i = 0; i < orgSettingList.Count; i++)
                                                    {
                                                        if (orgSettingList[i].Name.Equals(CodeDefine))
                                                        {
                                                            delsettingidx = i;
                                                            break;
                                                        }
                                                    }
                                                    if (delsettingidx >= 0)
                                                    {
                                                        orgSettingList.RemoveAt(delsettingidx);
                                                    }
                                                    migrationsuccessful = true;
                                                }
                                            }
                                        }
                                        // Stops at the first failed transform; later transforms of
                                        // this step are not attempted.
                                        if (migrationsuccessful == false)
                                            break;
                                    }
                                }
                                else
                                {
                                    // A step without a settings node only contributes its flags
                                    // and info text.
                                    migrationsuccessful = true; //empty setting node means migration not necessary
                                }
                                // Returning here leaves _SlaveSettings unchanged, because values
                                // are written only after the whole chain has been walked.
                                if (migrationsuccessful == false)
                                {
                                    result.succeed = false;
                                    result.ResultText  = "Setting adaption invalid ( " + curMigration.From + " to " + curMigration.To + " )";
                                    return result;
                                }	
                                // Success and text are refreshed after every step, so ResultText
                                // always holds the accumulated ChangeText so far; break restarts
                                // the scan for the next step.
                                result.succeed = true;
                                result.ResultText = ChangeText;
                                result.Steps++;
                                break;
                            } 
                        }
                    }
                    while (!curMigration.To.Equals(this.Version));

                        // Writes the migrated list into the new definitions. Names the new project
                        // does not contain are passed over by Contains, and a KeyNotFoundException
                        // from the indexer is logged as a warning instead of aborting the loop.
                        foreach (SlaveSetting newSetting in orgSettingList)
                        {
                            try
                            {
                                if (_SlaveSettings.Contains(newSetting.Name))
                                {
                                    // The default value list of the new definition is cleared
                                    // unless that definition is read-only, then the migrated value
                                    // replaces the current one.
                                    if (_SlaveSettings[newSetting.Name].Flags.bReadOnly != Tristate.True)
                                        _SlaveSettings[newSetting.Name].ClearDefaultValueList();
                                    _SlaveSettings[newSetting.Name].Value = newSetting.Value;

                                    // Of the flags only visibility is taken from the migrated
                                    // setting, and only when it is specified. The modified copy is
                                    // written back through the Flags property.
                                    SettingFlags flags = _SlaveSettings[newSetting.Name].Flags;
									//if new definition of setting is visible, adapt visibility to in new ESI defined visibility
									//Necessary, if previous version uses setting for internal use, visibility of this setting will set to "false"
									//if that setting will now used and visibility can be changed by user, overwriting of visibility will destroy user changes
                                    if (newSetting.Flags.bVisible != Tristate.Unspecified)
                                        flags.bVisible = newSetting.Flags.bVisible;
                                    _SlaveSettings[newSetting.Name].Flags = flags;
                                }
                            }
                            catch (KeyNotFoundException)
                            {
                                OnDumpToLogStream(LogLevel.Warning, "Migration warning: (" + srcProject.Version + " to " + this.Version + ")"
                                    + "\n" + "\"" + newSetting.Name + "\" not defined in new setting list");
                            }
                        }
                        //Copy Project Path
                        _ProjectFile = srcProject.ProjectFile;
                        
                        // ResultText already holds ChangeText from the last step, so with no info
                        // texts it stays empty rather than reverting to the "not defined" text.
                        result.succeed = true;
                        if (!String.IsNullOrEmpty(ChangeText))
                            result.ResultText = ChangeText;
                        // The unsaved state is set only for a project that was saved, because the
                        // migration has changed its settings.
                        if (this._isSaved)
                            this.ProjectSaved = false;
            }
            else
                OnDumpToLogStream(LogLevel.Warning, "Migration from " + srcProject.Version + " to " + this.Version + " not defined.");
            return result;

        }
        /// <summary>
        /// Same chain walk as the project overload, but the source version is the configuration's
        /// ReferencedSscVersion and "new" settings are evaluated against its SettingList defines.
        /// It does not copy a project path, and the write-back also copies the Advanced, Evaluate
        /// and ReadOnly flags. An empty ReferencedSscVersion returns at once with an "unknown
        /// version" text.
        /// </summary>
        internal MigrationResult RunSettingsMigration(PredefConfig configuration)
		{
			// The default constructor zeroes every field, so Steps starts at 0 and ResultText is
			// null until set.
			MigrationResult result = new MigrationResult();
            result.ApplInterfaceChanged = false;
            result.HwInterfaceChanged = false;
            result.succeed = false;

			String ChangeText = String.Empty;
            SlaveSetting[] srcSettings = new SlaveSetting[configuration.SettingList.Count];
			configuration.SettingList.CopyTo( srcSettings, 0 );
			List<SlaveSetting> orgSettingList = srcSettings.ToList();

			if (String.IsNullOrEmpty(configuration.ReferencedSscVersion))
			{
				result.ResultText = "Settings adaption from \"unknown version\" to " + this.Version + " not defined.";
				return result;
			}
			result.ResultText = "Settings adaption from " + configuration.ReferencedSscVersion + " to " + this.Version + " not defined.";
            result.Steps = 0;
			// Equal versions or a chain the migration list does not define skip all changes, log a
			// warning and return the "not defined" failure.
			if ((configuration.ReferencedSscVersion != this.Version) && (_SettingsMigration.IsMigrationDefined(configuration.ReferencedSscVersion, this.Version)))
			{
						//From Source version to New version the adaption of settings is necessary
						SettingMigration curMigration = null;
						do
						{
							for (int migrid = 0; migrid < _SettingsMigration.Count; migrid++)
							{
								if ((curMigration == null) && (!_SettingsMigration[migrid].From.Equals(configuration.ReferencedSscVersion)))
									continue;
								else if (
									((curMigration == null) && (_SettingsMigration[migrid].From.Equals(configuration.ReferencedSscVersion))) ||
									((curMigration.To.Equals(_SettingsMigration[migrid].From)))
									)
								{
									curMigration = _SettingsMigration[migrid];

									Boolean migrationsuccessful = false;
									//Check for IF changed flags
									if ((result.HwInterfaceChanged == false) && (_SettingsMigration[migrid].HwInterfaceChanged == true))
										result.HwInterfaceChanged = true;
									if ((result.ApplInterfaceChanged == false) && (_SettingsMigration[migrid].ApplInterfaceChanged == true))
										result.ApplInterfaceChanged = true;
                                    if (!String.IsNullOrEmpty(_SettingsMigration[migrid].InfoText))
                                    {
                                        // Unlike the project overload, no newline is put before
                                        // each entry, so consecutive entries join directly after
                                        // the previous info text.
                                        ChangeText = ChangeText + _SettingsMigration[migrid].From + " -> " + _SettingsMigration[migrid].To + Environment.NewLine +
                                            _SettingsMigration[migrid].InfoText;
                                    }
									
                                    if (curMigration.SettingsNode != null)
									{
										foreach (XmlNode transformnode in curMigration.SettingsNode.ChildNodes)
										{
											migrationsuccessful = false;
											XmlAttribute transformAttribute = null;
											transformAttribute = transformnode.Attributes["CodeDefine"];
											if (transformAttribute != null)
											{
												String CodeDefine = transformAttribute.Value;

												transformAttribute = transformnode.Attributes["Type"];
												if (transformAttribute != null)
												{
													if (transformAttribute.Value.Equals("new"))
													{
														SlaveSetting NewSetting = new SlaveSetting(null, transformnode);
                                                        NewSetting.CalculateValue(null, configuration.SettingList.DefineCollection, true);
														if (
															(!string.IsNullOrEmpty(NewSetting.Name)) &&
															(NewSetting.Value != null)
															)
														{
															orgSettingList.Add(NewSetting);
															migrationsuccessful = true;
														}
													}
													else if (transformAttribute.Value.Equals("delete"))
													{
														//Setting exists in Old configuration, but doesn't exists in new product variant, if SettingProperty was set to OPTIONAL
														int delsettingidx = -1;
														for (int i = 0; i < orgSettingList.Count; i++)
														{
															if (orgSettingList[i].Name.Equals(CodeDefine))
															{
																delsettingidx = i;
																break;
															}
														}
														if (delsettingidx >= 0)
														{
															orgSettingList.RemoveAt(delsettingidx);
														}
														migrationsuccessful = true;
													}
												}
											}
											if (migrationsuccessful == false)
												break;
										}									    
									}
                                    else
                                        migrationsuccessful = true; //empty setting node means migration not necessary
                                    if (migrationsuccessful == false)
                                    {
                                        result.succeed = false;
                                        result.ResultText = "Setting adaption invalid ( " + curMigration.From + " to " + curMigration.To + " )";
                                        return result;
                                    }
                                    result.succeed = true;
                                    result.ResultText = ChangeText;
                                    result.Steps++;
                                    break;
                                }
							}
						}
						while (!curMigration.To.Equals(this.Version));

							//Add new settings
							foreach (SlaveSetting newSetting in orgSettingList)
							{
								try
								{
									// Settings missing from the new project are passed over, and a
									// KeyNotFoundException is logged as a warning rather than
									// ending the loop.
									if (_SlaveSettings.Contains(newSetting.Name))
									{
										// The read-only check uses the new definition's flags
										// before this configuration's flags are applied, so a
										// ReadOnly value set below does not affect whether the
										// default list was cleared.
										if (_SlaveSettings[newSetting.Name].Flags.bReadOnly != Tristate.True)
											_SlaveSettings[newSetting.Name].ClearDefaultValueList();
										_SlaveSettings[newSetting.Name].Value = newSetting.Value;

                                        // Each of the four flags is taken from the configuration
                                        // only when it is specified; unspecified flags keep the
                                        // new definition's value.
                                        SettingFlags flags = SlaveSettings[newSetting.Name].Flags;
                                        if (newSetting.Flags.bAdvanced != Tristate.Unspecified)
                                            flags.bAdvanced = newSetting.Flags.bAdvanced;
                                        if (newSetting.Flags.bEvaluate != Tristate.Unspecified)
                                            flags.bEvaluate = newSetting.Flags.bEvaluate;
                                        if (newSetting.Flags.bReadOnly != Tristate.Unspecified)
                                            flags.bReadOnly = newSetting.Flags.bReadOnly;
                                        if (newSetting.Flags.bVisible != Tristate.Unspecified)
                                            flags.bVisible = newSetting.Flags.bVisible;
								   
                                        SlaveSettings[newSetting.Name].Flags = flags;
                                    }
								}
								catch (KeyNotFoundException)
								{
                                    OnDumpToLogStream(LogLevel.Warning, "Migration warning: (" + configuration.ReferencedSscVersion + " to " + this.Version + ")"
										+ "\n" + "\""+newSetting.Name+"\" not defined in new setting list");
								}
							}
							result.succeed = true;
                            if (!String.IsNullOrEmpty(ChangeText))
                                result.ResultText = ChangeText;
							if (this._isSaved)
								this.ProjectSaved = false;
			}
			else
                OnDumpToLogStream(LogLevel.Warning, "Migration from " + configuration.ReferencedSscVersion + " to " + this.Version + " not defined.");
			return result;

		}
        
        /// <summary>
        /// Regenerates the selected application's source files and merges them into SlaveFiles.
        /// Does nothing unless a selected application exists in _Applications. The .c and .h files
        /// are added only when overwriteApplfiles is set or the project lacks them, while the
        /// object dictionary header is always regenerated and replaced.
        /// </summary>
        private void ReloadApplicationFiles(bool overwriteApplfiles)
        {
            if (String.IsNullOrEmpty(this.SelectedApplication))
                return;
            if (!this._Applications.Contains(this.SelectedApplication))
                return;

            SlaveApplication currentApplication = this._Applications[this.SelectedApplication];
            ObjectInfoCollection objDict = new ObjectInfoCollection();
            SlaveFileCollection addedFiles = new SlaveFileCollection();
            // Objects with these indexes are left out of the generated dictionary, so only the
            // application's own objects end up in its files.
            ushort[] SscObjects = GetDefaultSscObjects();

            foreach (ObjectInfo info in currentApplication.ObjectDictionary)
            {
                if (!SscObjects.Contains(info.Index))
                    objDict.Add(info);
            }

            // Files are generated in the user temp folder, and each one is deleted right after its
            // SlaveFile entry has been built from it.
            String tmpDirectory = Path.GetTempPath();
            try
            {
                String AppFileName = Path.Combine(tmpDirectory, currentApplication.ApplicationFileName);
                SourceFileHandler.CreateBasicSscApplFiles(tmpDirectory, currentApplication.ApplicationName, objDict);

                // The existing file is looked up by bare name, for example an ApplicationFileName
                // of "appl" is checked as "appl.c".
                if ((overwriteApplfiles) || (!SlaveFiles.Contains(Path.GetFileName(AppFileName + ".c"))))
                {
                    addedFiles.Add(new SlaveFile(AppFileName + ".c", true));
                    if (File.Exists(AppFileName + ".c"))
                        File.Delete(AppFileName + ".c");
                }
                if ((overwriteApplfiles) || (!SlaveFiles.Contains(Path.GetFileName(AppFileName + ".h"))))
                {
                    addedFiles.Add(new SlaveFile(AppFileName + ".h", true));
                    if (File.Exists(AppFileName + ".h"))
                        File.Delete(AppFileName + ".h");
                }

                // AppFileName is reused and now holds the full path of the object dictionary
                // header.
                AppFileName = Path.Combine(tmpDirectory, currentApplication.ApplicationOdFileName + ".h");
                SourceFileHandler.CreateApplicationOdHeader(AppFileName, currentApplication.ApplicationName, objDict, null);
                addedFiles.Add(new SlaveFile(AppFileName, false));
                if (File.Exists(AppFileName))
                    File.Delete(AppFileName);

                for (int i = 0; i < addedFiles.Count; i++)
                    addedFiles[i].Flags |= FileFlags.ApplFile;
            }
            catch (Exception e)
            {
                // A generation error is only logged, and the entries collected before it are still
                // merged below.
                ProjectLogger.AppendToLogger(LogLevel.Error, "Failed to create application files : " + e.Message);
            }
            // A same-named entry is removed before the new one is added, so the collection keeps a
            // single entry per file name.
            for (int i = 0; i < addedFiles.Count; i++)
            {
                if (SlaveFiles.Contains(addedFiles[i].Name))
                {
                    SlaveFiles.Remove(addedFiles[i].Name);
                }
                SlaveFiles.Add(addedFiles[i]);
            }
        }

        /// <summary>
        /// Removes the selected application's generated files from SlaveFiles. The .c and .h files
        /// stay when IgnoreApplicationName equals the selected application, while the object
        /// dictionary header is always removed. For example, with "A" selected, ignoring "A"
        /// removes only the header, and ignoring "B" removes all three.
        /// </summary>
        private void RemoveCurrentApplicationFiles(string IgnoreApplicationName)
        {
            if (String.IsNullOrEmpty(this.SelectedApplication))
                return;
            if (!this._Applications.Contains(this.SelectedApplication))
                return;

            SlaveApplication currentApplication = this._Applications[this.SelectedApplication];

            if ((String.IsNullOrEmpty(IgnoreApplicationName)) || (IgnoreApplicationName != this.SelectedApplication))
            {
                if (SlaveFiles.Contains(currentApplication.ApplicationFileName + ".h"))
                    SlaveFiles.Remove(currentApplication.ApplicationFileName + ".h");
                if (SlaveFiles.Contains(currentApplication.ApplicationFileName + ".c"))
                    SlaveFiles.Remove(currentApplication.ApplicationFileName + ".c");
            }

            if (SlaveFiles.Contains(currentApplication.ApplicationOdFileName + ".h"))
                SlaveFiles.Remove(currentApplication.ApplicationOdFileName + ".h");
        }

        /// <summary>
        /// Returns a new array on each call with the object indexes that ReloadApplicationFiles
        /// leaves out of the generated application dictionary.
        /// </summary>
        public UInt16[] GetDefaultSscObjects()
        {
            return new UInt16[] { 0x1000, 0x1001, 0x1008, 0x1009, 0x100a, 0x1010, 0x1011, 0x1018,
                0x10F0, 0x10F1, 0x10F3, 0x1c00, 0x1c32, 0x1c33 };
        }

		#endregion
        
    }
}
