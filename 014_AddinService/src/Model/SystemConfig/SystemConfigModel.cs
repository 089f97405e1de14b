/*
 * Holds the application's configuration tree and rebuilds it to defaults. SetDefault resets the
 * teaching section through its own SetDefault, then the preparation, resource-center and
 * app-center sections, in that order. The preparation section is three levels deep: a
 * PreparationConfigModel holds ModuleConfigModel entries by ModuleKey, and each of those holds
 * ConfigModelBase function switches by FunctionKey. On each entry, IsLoad turns it on and KeyValue
 * carries an extra setting. Each reset reuses an existing section object where one is set and
 * overwrites its keys and switches, so references held elsewhere stay pointed at the live section.
 */
using AddinService.Enum.Business;
using RalmeNix.LaunchMVVM.Model;
using System.Collections.Generic;

namespace AddinService.Model.SystemConfig
{
    public class SystemConfigModel : ModelBase
    {
        private TeachConfigModel _teachConfig;
        public TeachConfigModel TeachConfig
        {
            get
            {
                // The getter creates the section on first read, so it never returns null. That
                // lazy creation raises no change notification; only an assignment through the
                // setter does.
                return _teachConfig ?? (_teachConfig = new TeachConfigModel());
            }
            set
            {
                _teachConfig = value;
                RaisePropertyChanged("TeachConfig");
            }
        }
        /// <summary>
        /// Stays null until ResetPreparationConfig or an outside assignment sets it.
        /// </summary>
        private PreparationConfigModel _preparationConfig;
        public PreparationConfigModel PreparationConfig
        {
            get
            {
                return _preparationConfig;
            }
            set
            {
                _preparationConfig = value;
                RaisePropertyChanged("PreparationConfig");
            }
        }
        /// <summary>
        /// Stays null until ResetResxCenterConfig or an assignment sets it. Unlike the preparation
        /// section, it only gets display keys and IsLoad here, and no function settings are filled
        /// in.
        /// </summary>
        private ModuleConfigModel _resxCenterConfig;

        public ModuleConfigModel ResxCenterConfig
        {
            get
            {
                return _resxCenterConfig;
            }
            set
            {
                _resxCenterConfig = value;
                RaisePropertyChanged("ShowAnalysis");
            }
        }
        /// <summary>
        /// This is a plain auto-property, so replacing it raises no change notification, unlike the
        /// other sections.
        /// </summary>
        public ModuleConfigModel AppCenterConfig { get; set; }

        /// <summary>
        /// Can be called repeatedly without duplicate-key failures, because each reset either
        /// builds a new dictionary or clears the one it fills before adding entries.
        /// </summary>
        public void SetDefault()
        {
            if (TeachConfig == null)
                TeachConfig = new TeachConfigModel();
            // Defaults for the teaching section live in TeachConfigModel.SetDefault, not in this
            // class.
            TeachConfig.SetDefault();
            ResetPreparationConfig();
            ResetResxCenterConfig();
            ResetAppCenterConfig();
        }

        /// <summary>
        /// Builds the eleven preparation modules and their function switches into a new dictionary.
        /// It then installs that dictionary in one assignment at the end, so listeners of
        /// ModuleSettings see a single change with the complete set rather than a partly filled
        /// one.
        /// </summary>
        public void ResetPreparationConfig()
        {
            // Reuses an existing section, so the same object stays referenced; only its keys,
            // IsLoad and module dictionary are overwritten.
            if (PreparationConfig == null)
            {
                PreparationConfig = new PreparationConfigModel();
            }
            PreparationConfig.ModuleKey = "S_Preparation";
            PreparationConfig.DisplayKey = "PrepareCenter_Preparation";
            PreparationConfig.DescKey = "PrepareCenter_cfg_P_PreparationDesc";
            // IsLoad raises a change notification, so views bound to the section update here,
            // before the modules are replaced.
            PreparationConfig.IsLoad = true;

            // A fresh dictionary is built on each call, so the Add calls below never meet an
            // existing key; Dictionary.Add would throw on one.
            Dictionary<ModuleKey, ModuleConfigModel> settings = new Dictionary<ModuleKey, ModuleConfigModel>();

            // Each module's ModuleKey string comes from the ToString of its dictionary key, which
            // keeps the two in step. Most function entries below use fixed strings instead.
            ModuleConfigModel lessonModule = new ModuleConfigModel()
            {
                ModuleKey = ModuleKey.P_PrepareLesson.ToString(),
                DisplayKey = "GlobalLanguage_Preview",
                DescKey = "PrepareCenter_cfg_P_PrepareLesson",
                IsLoad =true
            };
            // The module is added before its switches are filled. The dictionary holds the same
            // object, so the switches added afterwards still appear through it.
            settings.Add(ModuleKey.P_PrepareLesson, lessonModule);
            // A newly constructed module has no function dictionary, so one is created here. The
            // Clear that follows empties it in case the instance already carried entries.
            if (lessonModule.FunctionSettings == null)
            {
                lessonModule.FunctionSettings = new Dictionary<FunctionKey, ConfigModelBase>();
            }
            lessonModule.FunctionSettings.Clear();
            // Repeated answering is off by default for lesson preparation, while peer assessment
            // below is on.
            ConfigModelBase lessonResubmit = new ConfigModelBase()
            {
                ModuleKey = "ReSub_PrepareLesson",
                DisplayKey = "GlobalLanguage_AllowRepeatedAnswer",
                IsLoad = false
            };
            lessonModule.FunctionSettings.Add(FunctionKey.ReSubmit, lessonResubmit);
            // KeyValue "1" and KeyValueString attach an extra value and a string key to this
            // switch. KeyValue raises change notification, but KeyValueString does not.
            ConfigModelBase lessonMutual = new ConfigModelBase()
            {
                ModuleKey = "Mutual_PrepareLesson",
                DisplayKey = "GlobalLanguage_AllowPeerAssessment",
                IsLoad = true,
                KeyValue = "1",
                KeyValueString = "valuation_model_prepareLesson"
            };
            lessonModule.FunctionSettings.Add(FunctionKey.MutualEvaluation, lessonMutual);
            
            // The micro course module carries only the resubmit switch, which is off by default.
            ModuleConfigModel courseModule = new ModuleConfigModel()
            {
                ModuleKey = ModuleKey.P_MicroCourse.ToString(),
                DisplayKey="GlobalLanguage_MicroCourse",
                DescKey = "PrepareCenter_cfg_P_MicroCourse",
                IsLoad =true
            };
            settings.Add(ModuleKey.P_MicroCourse, courseModule);
            if (courseModule.FunctionSettings == null)
            {
                courseModule.FunctionSettings = new Dictionary<FunctionKey, ConfigModelBase>();
            }
            courseModule.FunctionSettings.Clear();
            ConfigModelBase courseResubmit = new ConfigModelBase()
            {
                ModuleKey = "ReSub_MicroCourse",
                DisplayKey = "GlobalLanguage_AllowRepeatedAnswer",
                IsLoad = false
            };
            courseModule.FunctionSettings.Add(FunctionKey.ReSubmit, courseResubmit);

            // Discussion topics carry only peer assessment, which is on by default and has its own
            // KeyValueString.
            ModuleConfigModel topicModule = new ModuleConfigModel()
            {
                ModuleKey = ModuleKey.A_Topic.ToString(),
                DisplayKey="GlobalLanguage_TopicDiscussion",
                DescKey="PrepareCenter_cfg_A_Topic1",
                IsLoad = true
            };
            settings.Add(ModuleKey.A_Topic, topicModule);
            if (topicModule.FunctionSettings == null)
            {
                topicModule.FunctionSettings = new Dictionary<FunctionKey, ConfigModelBase>();
            }
            topicModule.FunctionSettings.Clear();
            ConfigModelBase topicMutual = new ConfigModelBase()
            {
                ModuleKey = "Mutual_Discuss",
                DisplayKey = "GlobalLanguage_AllowPeerAssessment",
                IsLoad = true,
                KeyValue = "1",
                KeyValueString = "valuation_model_discussion"
            };
            topicModule.FunctionSettings.Add(FunctionKey.MutualEvaluation, topicMutual);

            // The test module is the only preparation module with three switches: resubmit,
            // automatic postback and peer assessment. All three are off by default, though peer
            // assessment still carries KeyValue "1".
            ModuleConfigModel paperModule = new ModuleConfigModel()
            {
                ModuleKey= ModuleKey.A_Paper.ToString(),
                DisplayKey="GlobalLanguage_Test",
                DescKey="PrepareCenter_cfg_A_Paper",
                IsLoad=true
            };
            settings.Add(ModuleKey.A_Paper, paperModule);
            if (paperModule.FunctionSettings == null)
            {
                paperModule.FunctionSettings = new Dictionary<FunctionKey, ConfigModelBase>();
            }
            paperModule.FunctionSettings.Clear();
            ConfigModelBase paperResubmit = new ConfigModelBase()
            {
                ModuleKey = "ReSub_Paper",
                DisplayKey = "GlobalLanguage_AllowRepeatedAnswer",
                IsLoad = false
            };
            paperModule.FunctionSettings.Add(FunctionKey.ReSubmit, paperResubmit);
            ConfigModelBase postback = new ConfigModelBase()
            {
                ModuleKey = "Auto_Send_Back",
                DisplayKey = "GlobalLanguage_AllowAutoPostback",
                IsLoad = false
            };
            paperModule.FunctionSettings.Add(FunctionKey.AutoPostback, postback);
            ConfigModelBase paperMutual = new ConfigModelBase()
            {
                ModuleKey = "Mutual_Paper",
                DisplayKey = "GlobalLanguage_AllowPeerAssessment",
                IsLoad = false,
                KeyValue = "1",
                KeyValueString = "valuation_model_exercise"
            };
            paperModule.FunctionSettings.Add(FunctionKey.MutualEvaluation, paperMutual);

            // The mind map module has a single resubmit switch, which is off.
            ModuleConfigModel mindmapModule = new ModuleConfigModel()
            {
                ModuleKey= ModuleKey.A_MindMap.ToString(),
                DisplayKey="GlobalLanguage_MindMap",
                DescKey="PrepareCenter_cfg_A_MindMap",
                IsLoad = true
            };
            settings.Add(ModuleKey.A_MindMap, mindmapModule);
            if (mindmapModule.FunctionSettings == null)
            {
                mindmapModule.FunctionSettings = new Dictionary<FunctionKey, ConfigModelBase>();
            }
            mindmapModule.FunctionSettings.Clear();
            ConfigModelBase mindmapResub = new ConfigModelBase()
            {
                ModuleKey = "ReSub_MindMap",
                DisplayKey = "GlobalLanguage_AllowRepeatedAnswer",
                IsLoad = false
            };
            mindmapModule.FunctionSettings.Add(FunctionKey.ReSubmit, mindmapResub);

            // The vote module's single switch is keyed ScoreVote rather than ReSubmit, and it
            // starts off.
            ModuleConfigModel voteModule = new ModuleConfigModel()
            {
                ModuleKey= ModuleKey.A_Vote.ToString(),
                DisplayKey="GlobalLanguage_Vote",
                DescKey="PrepareCenter_cfg_A_Vote",
                IsLoad = true
            };
            settings.Add(ModuleKey.A_Vote, voteModule);
            if (voteModule.FunctionSettings == null)
            {
                voteModule.FunctionSettings = new Dictionary<FunctionKey, ConfigModelBase>();
            }
            voteModule.FunctionSettings.Clear();
            ConfigModelBase  voteScore= new ConfigModelBase()
            {
                ModuleKey = "Score_Vote",
                DisplayKey = "PrepareCenter_ShowVoteScore",
                IsLoad = false
            };
            voteModule.FunctionSettings.Add(FunctionKey.ScoreVote, voteScore);

            // Geometry, common resources and production turn resubmit on by default, unlike the
            // lesson, micro course, test and mind map modules.
            ModuleConfigModel geocompareModule = new ModuleConfigModel()
            {
                ModuleKey= ModuleKey.A_Geometry.ToString(),
                DisplayKey= "GlobalLanguage_Geometry",
                DescKey= "PrepareCenter_cfg_A_Geometry",
                IsLoad = true
            };
            settings.Add(ModuleKey.A_Geometry, geocompareModule);
            if (geocompareModule.FunctionSettings == null)
            {
                geocompareModule.FunctionSettings = new Dictionary<FunctionKey, ConfigModelBase>();
            }
            geocompareModule.FunctionSettings.Clear();
            ConfigModelBase geocompareAllowResubmit = new ConfigModelBase()
            {
                ModuleKey = "ReSub_Geometry",
                DisplayKey = "GlobalLanguage_AllowRepeatedAnswer",
                IsLoad = true
            };
            geocompareModule.FunctionSettings.Add(FunctionKey.ReSubmit, geocompareAllowResubmit);

            ModuleConfigModel resourceModule = new ModuleConfigModel()
            {
                ModuleKey= ModuleKey.P_Content.ToString(),
                DisplayKey= "GlobalLanguage_CommonResources",
                DescKey= "PrepareCenter_cfg_P_Content",
                IsLoad=true
            };
            settings.Add(ModuleKey.P_Content, resourceModule);
            if (resourceModule.FunctionSettings == null)
            {
                resourceModule.FunctionSettings = new Dictionary<FunctionKey, ConfigModelBase>();
            }
            resourceModule.FunctionSettings.Clear();
            ConfigModelBase resourceResubmit = new ConfigModelBase()
            {
                ModuleKey = "ReSub_Content",
                DisplayKey = "GlobalLanguage_AllowRepeatedAnswer",
                IsLoad = true
            };
            resourceModule.FunctionSettings.Add(FunctionKey.ReSubmit, resourceResubmit);

            ModuleConfigModel productionModule = new ModuleConfigModel()
            {
                ModuleKey= ModuleKey.P_Production.ToString(),
                DisplayKey="GlobalLanguage_Production",
                DescKey="PrepareCenter_cfg_P_Production",
                IsLoad=true
            };
            settings.Add(ModuleKey.P_Production, productionModule);
            if (productionModule.FunctionSettings == null)
            {
                productionModule.FunctionSettings = new Dictionary<FunctionKey, ConfigModelBase>();
            }
            productionModule.FunctionSettings.Clear();
            ConfigModelBase productionResubmit = new ConfigModelBase()
            {
                ModuleKey = "ReSub_Production",
                DisplayKey = "GlobalLanguage_AllowRepeatedAnswer",
                IsLoad = true
            };
            productionModule.FunctionSettings.Add(FunctionKey.ReSubmit, productionResubmit);

            // This module is added without a FunctionSettings dictionary, so its FunctionSettings
            // stays null. Readers must check for null before looking up a function in it.
            ModuleConfigModel otherModule = new ModuleConfigModel()
            {
                ModuleKey = ModuleKey.P_Other.ToString(),
                DisplayKey="GlobalLanguage_Other",
                DescKey="PrepareCenter_cfg_P_Other",
                IsLoad=true
            };
            settings.Add(ModuleKey.P_Other, otherModule);

            // Level teaching: the courseware views offer the level-teaching entry of a hot or a
            // book only when this function is loaded, and off when it is missing.
            ModuleConfigModel bookCatalogModule = new ModuleConfigModel()
            {
                ModuleKey = ModuleKey.BookCatalog.ToString(),
                DisplayKey = "GlobalLanguage_TextBook",
                IsLoad = false
            };
            // BookCatalog itself starts unloaded and is given no DescKey, so its DescKey stays
            // null.
            settings.Add(ModuleKey.BookCatalog, bookCatalogModule);
            if (bookCatalogModule.FunctionSettings == null)
            {
                bookCatalogModule.FunctionSettings = new Dictionary<FunctionKey, ConfigModelBase>();
            }
            bookCatalogModule.FunctionSettings.Clear();
            // Unlike the other function entries, its ModuleKey comes from the FunctionKey's
            // ToString, so it matches the dictionary key's string form.
            ConfigModelBase levelTeachSet = new ConfigModelBase()
            {
                ModuleKey = FunctionKey.LevelTeachSet.ToString(),
                DisplayKey = "GlobalLanguage_LevelTeachSet",
                IsLoad = false
            };
            bookCatalogModule.FunctionSettings.Add(FunctionKey.LevelTeachSet, levelTeachSet);

            // Assigning through the setter raises the ModuleSettings change, and the section no
            // longer refers to the previous dictionary, if there was one.
            PreparationConfig.ModuleSettings = settings;

        }

        /// <summary>
        /// Only overwrites the section's keys and IsLoad. Any FunctionSettings an existing instance
        /// holds are kept as they are.
        /// </summary>
        public void ResetResxCenterConfig()
        {
            if (ResxCenterConfig == null)
            {
                ResxCenterConfig = new ModuleConfigModel();
            }
            ResxCenterConfig.DisplayKey = "rib_ResxCenter";
            ResxCenterConfig.ModuleKey = "S_ResourceCenter";
            ResxCenterConfig.DescKey = "PrepareCenter_ResxCenterRemark";
            ResxCenterConfig.IsLoad = true;
        }

        /// <summary>
        /// Rebuilds the app-center section in place with five function entries, all loaded by
        /// default.
        /// </summary>
        public void ResetAppCenterConfig()
        {
            if (AppCenterConfig == null)
            {
                AppCenterConfig = new ModuleConfigModel();
            }
            AppCenterConfig.DisplayKey = "PrepareCenter_cfg_P_AppCenter";
            AppCenterConfig.ModuleKey = "S_AppCenter";
            AppCenterConfig.DescKey = "PrepareCenter_ManagerCenterRemark";
            AppCenterConfig.IsLoad = true;
            if (AppCenterConfig.FunctionSettings == null)
            {
                AppCenterConfig.FunctionSettings = new Dictionary<FunctionKey, ConfigModelBase>();
            }
            // Clearing first matters when the section already exists. Dictionary.Add throws on a
            // key that is already present, so a second reset would fail without it.
            AppCenterConfig.FunctionSettings.Clear();
            ConfigModelBase appTeacherZone = new ConfigModelBase()
            {
                ModuleKey = "APP_TeacherZone",
                DisplayKey = "PrepareCenter_TecherSpance",
                DescKey = "PrepareCenter_TecherSpanceRemark",
                IsLoad = true
            };
            AppCenterConfig.FunctionSettings.Add(FunctionKey.TeacherZone, appTeacherZone);

            ConfigModelBase examCenterConfig = new ConfigModelBase()
            {
                ModuleKey = "APP_ExamCenter",
                DisplayKey = "PrepareCenter_TestCenter",
                DescKey = "PrepareCenter_TestCenterRemark",
                IsLoad = true
            };
            AppCenterConfig.FunctionSettings.Add(FunctionKey.ExamCenter, examCenterConfig);

            ConfigModelBase appClassLib = new ConfigModelBase()
            {
                ModuleKey = "APP_ClassLibrary",
                DisplayKey = "PrepareCenter_TestCenter",
                DescKey = "PrepareCenter_TestCenterRemark",
                IsLoad = true
            };
            AppCenterConfig.FunctionSettings.Add(FunctionKey.ClassLibrary, appClassLib);

            ConfigModelBase analysisConfig = new ConfigModelBase()
            {
                ModuleKey = "APP_AnalizePortal",
                DisplayKey = "PrepareCenter_PreparationCenter",
                DescKey = "PrepareCenter_PreparationCenterRemark",
                IsLoad = true
            };
            AppCenterConfig.FunctionSettings.Add(FunctionKey.AnalizePortal, analysisConfig);

            ConfigModelBase managerConfig = new ConfigModelBase()
            {
                ModuleKey = "APP_Manager",
                DisplayKey = "PrepareCenter_ManagerCenter",
                DescKey = "PrepareCenter_ManagerCenterRemark",
                IsLoad = true
            };
            AppCenterConfig.FunctionSettings.Add(FunctionKey.Manager, managerConfig);
        }
    }
}
