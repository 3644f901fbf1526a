/*
 * A scheduled-task action that starts an executable. Execute checks that the file exists and
 * launches it without waiting for it to exit; Clone copies the path into a new instance.
 */
using System;
using System.Diagnostics;

namespace Gallevio.Base.Util.ScheduledTasks
{
    [Serializable]
    public class ExecuteEXEMOD : ExecuteBaseType
    {
        public string EXEFilePath { get; set; }

        internal override void Execute()
        {
            // A missing file is reported here with its own message rather than by Process.Start.
            if (!System.IO.File.Exists(EXEFilePath))
            {
                throw new Exception("exe文件不存在");
            }
            // Disposing releases the handle only; the started program runs on.
            using (Process p = new Process())
            {
                p.StartInfo.FileName = EXEFilePath;
                p.Start();
            }
        }
        public ExecuteEXEMOD()
        { }
        private ExecuteEXEMOD(ExecuteEXEMOD mod)
        {
            this.EXEFilePath = mod.EXEFilePath;
        }
        internal override ExecuteBaseType Clone()
        {
            return new ExecuteEXEMOD(this);
        }
    }
}
