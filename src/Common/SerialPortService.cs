/*
 * Runs the serial traffic for one COM port. The constructor opens the port and starts a background
 * thread that takes TaskInfo requests from a concurrent queue one at a time. For each request it
 * writes the frame, reads the expected number of reply bytes and hands them to the request's
 * view-model parser. EnqueueSendData builds the frames through the IDataPacker and skips a request
 * that matches one still waiting. A read timeout marks communication as lost and moves on, while
 * an error during sending closes the port and shuts down the application.
 */
using HandyControl.Controls;
using HandyControl.Data;
using Serilog;
using System;
using System.Collections.Concurrent;
using System.IO.Ports;
using System.Linq;
using System.Runtime;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using GarteRio.Model;
using GarteRio.ViewModel;

namespace GarteRio.Common {
    /// <summary>
    /// One queued request: the frame to send, the reply length to wait for, the function name that
    /// picks the parser, the device address and the view model that receives the result.
    /// </summary>
    public class TaskInfo {
        FlowMeterViewModel _vm;
        int _expectedBytes;

        byte[] _SendPacket;

        string _SendFunction;

        byte _devAddr;
        byte[] _ReadBuffer;
        bool _IsCompleted;
        OperationType _rw;

        public long SendTime;

        public int ExpectedBytes { get => _expectedBytes; set => _expectedBytes = value; }
        public byte[] SendPacket { get => _SendPacket; set => _SendPacket = value; }
        public string SendFunction { get => _SendFunction; set => _SendFunction = value; }
        public byte DevAddr { get => _devAddr; set => _devAddr = value; }
        public byte[] ReadBuffer { get => _ReadBuffer; set => _ReadBuffer = value; }
        public bool IsCompleted { get => _IsCompleted; set => _IsCompleted = value; }
        public OperationType rw { get => _rw; set => _rw = value; }
        public FlowMeterViewModel vm { get => _vm; set => _vm = value; }
        public TaskInfo(FlowMeterViewModel _vm, byte devAddr, string function, byte[] sendPacket, int expectedBytes,OperationType _rw,bool isCompleted = false) {
            this._vm = _vm;
            DevAddr = devAddr;
            SendFunction = function;
            SendPacket = sendPacket;
            ExpectedBytes = expectedBytes;
            IsCompleted = isCompleted;
            this.rw = _rw;
        }
    }
    public class SerialPortService {
        private SerialPort SerialPortObj;
        private IDataPacker dataPacker;
        public SerialPortParamModel MySerialPortParam {
            get;
            set;
        }
        /// <summary>
        /// Filled by EnqueueSendData on caller threads and drained only by the transmit thread.
        /// </summary>
        ConcurrentQueue<TaskInfo> _SendTaskInfoQueue {
            get;
            set;
        } = new ConcurrentQueue<TaskInfo>();
        /// <summary>
        /// Loop flag read by the transmit thread; it is set when the port opens and cleared by
        /// CloseSerialPort or by a send failure.
        /// </summary>
        private bool _Running;
        private Thread _TransmitThread;



        public SerialPortService(SerialPortParamModel model, IDataPacker packer) {
            this.MySerialPortParam = model;
            this.dataPacker = packer;
            OpenSerialPort();
        }

        public void CloseSerialPort() {
            // Clearing _Running lets the thread leave its loop after the current request, even when
            // the error path has already closed the port; Join then waits for it to exit.
            _Running = false;
            if (SerialPortObj.IsOpen) {
                SerialPortObj.Close();
                SerialPortObj.Dispose();
            }
            // Blocks the caller until TransmitDataRoutine has left its loop.
            _TransmitThread.Join();
        }

        private void OpenSerialPort() {
            // Uses 8 data bits, no parity and one stop bit; the 1000 ms read timeout holds only
            // until the first EnqueueSendData lowers it.
            SerialPortObj = new SerialPort {
                PortName = this.MySerialPortParam?.ComNum,
                BaudRate = Convert.ToInt32(this.MySerialPortParam?.Baudrate),
                DataBits = 8,
                Parity = Parity.None,
                StopBits = StopBits.One,
                ReadTimeout = 1000
            };
            // A freshly created port is closed, so this branch runs every time.
            if (!SerialPortObj.IsOpen) {
                try {
                    SerialPortObj.Open();
                    _Running = true;
                    this.MySerialPortParam.State = true;
                    _TransmitThread = new Thread(TransmitDataRoutine);
                    _TransmitThread.Start();
                } catch {
                    // Any failure to open, such as a missing or busy port, is rethrown as a
                    // generic exception, so no thread is started and the constructor fails.
                    throw new Exception("Serial can not open.");
                }
            }
        }
        private string sentFunction;

        private void TransmitDataRoutine() {

            while (_Running) {

                if (_SendTaskInfoQueue.TryDequeue(out TaskInfo task)) {
                    byte[] data = task.SendPacket;
                    try {
                        // 清除缓冲区
                        SerialPortObj.DiscardInBuffer();
                        SerialPortObj.DiscardOutBuffer();

                        // 发送数据
                        SerialPortObj.Write(data, 0, data.Length);
                        sentFunction = task.SendFunction;
                        Console.WriteLine("Data will send: " + BitConverter.ToString(data, 0, data.Length));

                        try {
                            byte[] readBuffer = new byte[task.ExpectedBytes]; // 创建一个足够接收所有预期字节的缓冲区
                            // SerialPort.Read returns as soon as any bytes are available, so the
                            // loop keeps filling the rest of the buffer. With ExpectedBytes 9 and
                            // a first read of 5, the next read asks for 4 at offset 5. A read that
                            // gets nothing within ReadTimeout throws TimeoutException.
                            int totalBytesRead = SerialPortObj.Read(readBuffer, 0, readBuffer.Length); // 从串口读取数据
                            Console.WriteLine($"sumBytesRead : {totalBytesRead}");
                            while (totalBytesRead < task.ExpectedBytes) {
                                int bytesRead = SerialPortObj.Read(readBuffer, totalBytesRead, readBuffer.Length - totalBytesRead);
                                if (bytesRead == 0) {
                                    break; // 没有更多的数据可读，退出循环
                                }
                                totalBytesRead += bytesRead;
                            }

                            Console.WriteLine("Data received: " + BitConverter.ToString(readBuffer, 0, readBuffer.Length));
                            // A completed read marks the link as up before the reply is parsed.
                            task.vm.flowMeterModel.CommuState = true;
                            // 解析接收到的数据
                            task.vm.myParser.ParseReceivedData(task.SendFunction, readBuffer);
                        } catch (TimeoutException) {
                            // Only write requests warn the user; failed reads just set CommuState
                            // to false.
                            if (task.rw == OperationType.Write) {
                                Growl.Warning(new GrowlInfo {
                                    Message = LanguageManager.Instance["ConfigFailed"],
                                    ShowDateTime = false,
                                    StaysOpen = false,
                                    WaitTime = 1
                                });
                            }
                            Console.WriteLine("接收超时，即将发送队列中的下一个数据包.");
                            task.vm.flowMeterModel.CommuState = false;
                            // 更新UI或其他状态
                            continue;
                        } catch (Exception ex) {
                            // Other read errors, including exceptions from the parser, are logged,
                            // and the loop moves on without changing CommuState.
                            Console.WriteLine("Read Error: " + ex.Message);
                        }
                    } catch (Exception ex) {
                        // Any error while discarding or writing is treated as a lost device: the
                        // thread leaves its loop, the port is closed and the application shuts down.
                        _Running = false;
                        Log.Error("发送线程错误: " + ex.Message);
                        HandyControl.Controls.MessageBox.Show("检测到串口设备异常，即将关闭应用！");
                        if (SerialPortObj.IsOpen)
                            SerialPortObj.Close();
                        // Shutdown has to run on the UI thread, so the transmit thread hands it to
                        // the dispatcher and waits for it.
                        Application.Current.Dispatcher.Invoke(() => {
                            Application.Current.Shutdown();
                        });
                        task.vm.flowMeterModel.CommuState = false;
                        // 更新连接状态为断开
                    }
                } else {
                    // An empty queue is polled every 100 ms plus the 10 ms pause below.
                    Thread.Sleep(100);
                }
                Thread.Sleep(10);

            }
        }
        public void EnqueueSendData(byte devAddr, string functionName, OperationType rw, FlowMeterViewModel vm, byte[] sendBytes = null) {


            // 检查队列中是否已有任务
            bool IsExists = _SendTaskInfoQueue.Any(task =>
                task.SendFunction == functionName &&
                task.rw == rw &&
                task.DevAddr == devAddr &&
                (sendBytes == null || task.SendPacket.SequenceEqual(dataPacker.BuildWriteMessage(devAddr, functionName, sendBytes))) // 如果sendBytes不为null，则也检查这个条件
            );

            if (IsExists) {
                Console.WriteLine("队列中已有，暂不添加 " + functionName);
                return;
            }
            FunctionInfo functionInfo = FunctionTableIxralia.GetFunctionInfo(functionName);
            // Names missing from FunctionTableIxralia are dropped without any message.
            if (functionInfo == null) {
                return;
            }

            int transmissionTime = CalculateTransmissionTime(SerialPortObj.BaudRate); // 仍然计算传输时间
            // Every enqueue sets the port's read timeout to 100 ms, and that timeout then applies
            // to each Read in the transmit loop.
            SerialPortObj.ReadTimeout = 100; // 超时时间为100ms

            if (rw == OperationType.Read) {

                // A read request waits for the table's ExpectedAckBytesRead reply bytes, and a
                // write waits for ExpectedAckBytesWrite.
                byte[] sendPacket = dataPacker?.BuildReadMessage(devAddr, functionName);
                TaskInfo taskInfo = new TaskInfo(vm, devAddr, functionName, sendPacket, functionInfo.ExpectedAckBytesRead, OperationType.Read);
                _SendTaskInfoQueue.Enqueue(taskInfo);
                Console.WriteLine($"新入队读寄存器操作 {functionName}, 预期接收的字节数为 {functionInfo.ExpectedAckBytesRead}");


            } else if (rw == OperationType.Write) {
                // BuildWriteMessage throws ArgumentException when sendBytes does not hold two
                // bytes for each register of the function.
                byte[] sendPacket = dataPacker.BuildWriteMessage(devAddr, functionName, sendBytes);
                TaskInfo taskInfo = new TaskInfo(vm, devAddr, functionName, sendPacket, functionInfo.ExpectedAckBytesWrite, OperationType.Write);
                _SendTaskInfoQueue.Enqueue(taskInfo);
                Console.WriteLine($"新入队写寄存器操作 {functionName}, 预期接收的字节数为 {functionInfo.ExpectedAckBytesWrite}");

            }
        }

        /// <summary>
        /// Time in milliseconds to move 260 bytes at 10 bits each (start, eight data and stop
        /// bits); at 9600 baud, 2600 × 1000 / 9600 gives 270 after integer division.
        /// </summary>
        private int CalculateTransmissionTime(int baudrate) {
            int bitsPerByte = 10;
            int totalBytes = 260;
            int totalBits = totalBytes * bitsPerByte;
            return totalBits * 1000 / baudrate;
        }

    }







}
