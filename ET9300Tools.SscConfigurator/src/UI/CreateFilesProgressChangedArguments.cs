/*
 * Carries one progress report for file creation: either a step count or a progress count within a
 * step, plus a text. The pair that is not used stays zero.
 */
namespace ET9300Tools.SscConfigurator.UI
{
    internal struct CreateFilesProgressChangedArguments
    {
        internal int CurStep;
        internal int MaxStep;
        internal int CurProgress;
        internal int MaxProgress;
        internal string Progresstext;

        /// <summary>
        /// Step report: the text comes first, and both progress fields are zero.
        /// </summary>
        internal CreateFilesProgressChangedArguments(string text, int curstep, int maxstep)
        {
            this.CurStep = curstep;
            this.MaxStep = maxstep;
            this.CurProgress = 0;
            this.MaxProgress = 0;
            this.Progresstext = text;
        }

        /// <summary>
        /// Progress report: the text comes last, so parameter order picks this overload, and both
        /// step fields are zero.
        /// </summary>
        internal CreateFilesProgressChangedArguments(int curprogress, int maxprogress, string text)
        {
            this.CurStep = 0;
            this.MaxStep = 0;
            this.CurProgress = curprogress;
            this.MaxProgress = maxprogress;
            this.Progresstext = text;
        }

    }
    
}
