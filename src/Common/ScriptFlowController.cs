/*
 * Runs user C# source through Roslyn scripting. When the script's last expression evaluates to an
 * object with a public GetSettingValue method, that method is called in a timed loop to feed
 * setting-flow values into a FlowMeterModel and on to the view model. The cts field links
 * StartFlowControl and StopFlowControl: stopping cancels the delay inside the running loop.
 */
using HandyControl.Controls;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using GarteRio.Model;
using GarteRio.ViewModel;

namespace GarteRio.Common {
    public class ScriptFlowController {
        private FlowMeterModel model;
        private float currentFlow;
        private CancellationTokenSource cts;

        public ScriptFlowController(FlowMeterModel m) {
            this.model = m;
        }

        public async Task StartFlowControl(string userScript,int step) {
            // A start first stops any earlier run, then gets a fresh token that its loop keeps, so
            // StopFlowControl clearing the field never leaves a loop reading null.
            StopFlowControl();
            cts = new CancellationTokenSource();
            CancellationToken token = cts.Token;

            try {
                // The value of the script's final expression becomes ReturnValue; compile or
                // runtime errors in the script land in the general catch below and are shown in a
                // message box.
                var scriptState = await CSharpScript.RunAsync(userScript, ScriptOptions.Default);

                if (scriptState.ReturnValue != null) {
                    object scriptClassInstance = scriptState.ReturnValue;
                    var getSettingValueMethod = scriptClassInstance.GetType().GetMethod("GetSettingValue");
                    if (getSettingValueMethod != null) {
                        ulong time = 0;
                        while (!token.IsCancellationRequested) {
                            // The method is called with a ulong and its result is unboxed to
                            // float, so it must return exactly float; any other return type makes
                            // the cast throw into the general catch.
                            float newFlow = (float)getSettingValueMethod.Invoke(scriptState.ReturnValue, new object[] { time });
                            SetFlow(newFlow);
                            Console.WriteLine(newFlow);
                            // time counts seconds: with step 2, the method sees 0, 2, 4 and so on,
                            // and the loop waits 2000 ms between calls.
                            time +=(ulong) (step);
                            await Task.Delay(step * 1000, token);
                        }
                    } else {
                        Console.WriteLine("Method GetSettingValue not found in script.");
                    }
                } else {
                    Console.WriteLine("Script did not return a valid object.");
                }
            } catch (OperationCanceledException) {
                Console.WriteLine("Flow control stopped.");
            } catch (Exception ex) {
                string msg = LanguageManager.Instance["MB_ScriptException"];
                Console.WriteLine($"An error occurred: {ex.Message}");
                HandyControl.Controls.MessageBox.Show(msg+" "+ex.Message);
            }
        }

        public void StopFlowControl() {
            if (cts != null) {
                Console.WriteLine("Cancelling token...");
                cts.Cancel();
                Console.WriteLine("Token cancelled: " + cts.Token.IsCancellationRequested);
                cts.Dispose();
                cts = null;
            }
        }

        /// <summary>
        /// The value is written to the model, which is then handed to
        /// FlowMeterViewModel.SetFlowOutside.
        /// </summary>
        private void SetFlow(float newFlow) {
            currentFlow = newFlow;
            Console.WriteLine($"Flow set to: {currentFlow}");
            model.SettingFlow = newFlow;
            FlowMeterViewModel.SetFlowOutside(model);
        }
    }
}
