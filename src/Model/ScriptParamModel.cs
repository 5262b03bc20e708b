/*
 * A bindable entry that links a script file path to a flow-meter device. Its settings command
 * opens a dialog to edit the entry. Its toggle command reads the script file and starts a
 * ScriptFlowController for the device when checked, and stops it when unchecked. The controller is
 * created on the first toggle while a device is present, then reused. A failure while starting
 * clears IsSelected and shows a message box.
 */
using HandyControl.Controls;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;
using System;
using System.Threading.Tasks;
using GarteRio.Common;
using GarteRio.View;

namespace GarteRio.Model
{
    public class ScriptParamModel : Common.NotifyBase
    {
        public CommandBase SettingCommand { get; set; }
        public CommandBase ToggleCommand { get; set; }
        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set { _IsSelected = value;DoNotify("IsSelected"); }
        }
        private string _ScriptPath;
        public string ScriptPath
        {
            get { return _ScriptPath; }
            set { _ScriptPath = value; DoNotify("ScriptPath"); }
        }
        FlowMeterModel _Device;
        public FlowMeterModel SelectedDevice
        {
            get { return _Device; }
            set { _Device = value; DoNotify("SelectedDevice"); }
        }

        /// <summary>
        /// Both commands can always run, because their can-execute checks return true for any
        /// parameter.
        /// </summary>
        public ScriptParamModel()
        {
            SettingCommand = new CommandBase();
            SettingCommand.DoExcute = new Action<object>(doSettingCommand);
            SettingCommand.DoCanExcute = new Func<object, bool>(o =>
            { return true; });
            ToggleCommand = new CommandBase();
            ToggleCommand.DoExcute = new Action<object>(doToggleCommand);
            ToggleCommand.DoCanExcute = new Func<object, bool>(o =>
            { return true; });
        }

        /// <summary>
        /// An entry is valid only when both the path and the device are non-null. An empty path
        /// string still counts as valid.
        /// </summary>
        public bool IsValid()
        {
            if (_ScriptPath != null&&SelectedDevice!=null)
            {
                return true; 
            }
            return false;
        }

        /// <summary>
        /// The dialog receives this same instance to edit. Values are copied back only if the
        /// dialog returns true and the edited model passes IsValid.
        /// </summary>
        private void doSettingCommand(object o)
        {
            DialogAddScriptView dialog = new DialogAddScriptView();
            dialog.ScriptModel = this;

            if (dialog.ShowDialog() == true)
            {
                // Check if the model in the dialog is valid
                if (dialog.ScriptModel.IsValid())
                {
                    IsSelected = dialog.ScriptModel.IsSelected;
                    ScriptPath = dialog.ScriptModel.ScriptPath;
                }
            }
        }

        /// <summary>
        /// Evaluates the code as a single C# expression that returns a float, and writes the result
        /// to the console. Compile errors clear IsSelected and print each diagnostic. Any other
        /// exception goes to whoever awaits this method.
        /// </summary>
        async Task excuteScript(string code)
        {
            try
            {
                // 异步计算代码
                float result = await CSharpScript.EvaluateAsync<float>(code);

                // 在这里处理计算结果
                Console.WriteLine($"Script Result: {result}");
            }
            catch (Microsoft.CodeAnalysis.Scripting.CompilationErrorException ex)
            {
                IsSelected = false;

                // 处理语法错误
                Console.WriteLine("Compilation errors:");
                foreach (var diagnostic in ex.Diagnostics)
                {
                    Console.WriteLine(diagnostic);
                }
            }
        }

        /// <summary>
        /// Created at most once per entry. If SelectedDevice changes later, the field still points
        /// at a controller for the first device.
        /// </summary>
        public ScriptFlowController flowController;

        async void doToggleCommand(object o)
        {
            bool isChecked = default;
            // The controller is created before the parameter is checked, so a non-bool toggle
            // still creates it. With no device the field stays null, so a later check fails inside
            // the try below and is reported through the same message box.
            if (_Device != null&&flowController == null)
            {
                flowController = new ScriptFlowController(_Device);
            }
            switch (o)
            {
                // Only a bool parameter is handled. Anything else, including null, makes the
                // method return without starting or stopping anything.
                case bool v:
                    isChecked = v;
                    break;
                default:
                    return;
            }

            // 打开用户选择的代码文件
            if (isChecked)
            {
                Console.WriteLine("ToggleButton is checked, start to excute script.");
                // 从文件中加载代码
                try
                {
                    // 读取用户选择的脚本文件
                    string userScript = System.IO.File.ReadAllText(_ScriptPath);

                    // 执行用户脚本
                    await flowController.StartFlowControl(userScript, 1);
                }
                catch (Exception ex)
                {
                    // 处理错误
                    IsSelected = false;
                    // Every failure in this block, not only reading the file, ends up in this
                    // message.
                    MessageBox.Show("Error reading script file: " + ex.Message);
                }
            }
            else
            {
                Console.WriteLine("ToggleButton is unchecked, stop excuting script.");
                // The null-conditional call lets an uncheck before any controller exists do
                // nothing.
                flowController?.StopFlowControl();
            }
        }
    }
}
