using System;

namespace DorvaDex
{
    /// <summary>
    /// Marks a static property of the Managers class that AbstractManagers fills from a component on its
    /// own object. InitStageArg is the init stage (a stage starts when every manager of the one before
    /// has started); without it the manager starts in the last stage, after all numbered ones.
    /// CustomHookup names a method of the Managers class that returns the object to use instead.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ManagerAttribute : Attribute
    {
        /// <summary>
        /// The value of InitStageArg when it is not given.
        /// </summary>
        public const int DefaultStage = -1;

        public ManagerAttribute()
        {
            InitStageArg = DefaultStage;
        }

        public int InitStageArg { get; set; }

        public string CustomHookup { get; set; }
    }
}
