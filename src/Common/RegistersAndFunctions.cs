/*
 * Maps operation names to FunctionInfo entries through two static dictionaries that static
 * constructors fill once. RegisterTableSS throws ArgumentException for an unknown name, while
 * FunctionTableIxralia.GetFunctionInfo returns null, so callers of the latter must check the
 * result.
 */
using System;
using System.Collections.Generic;
using GarteRio.Model;

namespace GarteRio.Common
{
    public class RegisterTableSS
    {
        /// <summary>
        /// Only the static constructor assigns this; readonly fixes the reference, not the
        /// contents.
        /// </summary>
        private static readonly Dictionary<string, FunctionInfo> registerTable;

        static RegisterTableSS()
        {
           
            registerTable = new Dictionary<string, FunctionInfo>();
        }

        /// <summary>
        /// A null name makes ContainsKey throw ArgumentNullException; an unknown name gives
        /// ArgumentException.
        /// </summary>
        public static FunctionInfo GetRegisterInfo(string registerName)
        {
            if (!registerTable.ContainsKey(registerName))
                throw new ArgumentException("Register not found");
        
            return registerTable[registerName];
        }
    }

    /// <summary>
    /// Its static constructor runs once, before the first GetFunctionInfo call, so the table is
    /// complete whenever it is read.
    /// </summary>
    public static class FunctionTableIxralia
    {
        private static readonly Dictionary<string, FunctionInfo> FunctionTable;

        static FunctionTableIxralia()
        {
            // Keys are matched case-sensitively and exactly as written, such as "AverageFLow" and
            // "StandardTemprature". A repeated key would make Add throw during type
            // initialization, so the first use of the class would fail with
            // TypeInitializationException. Every entry uses OperationType.Read with 8 as the
            // fourth argument, and its third argument is always twice the second plus five, as in
            // (2, 9), (4, 13), (12, 29) and (32, 69). Some first arguments repeat: "PollTask"
            // shares 0 with "StandardFlow", and "OldProductType" shares 96 with
            // "5XProductTypePART1", each with a different second argument.
            FunctionTable = new Dictionary<string, FunctionInfo>
            {
                { "StandardFlow", new FunctionInfo(0, 2, 9, 8, OperationType.Read) },
                { "WorkingFlow", new FunctionInfo(2, 2, 9, 8, OperationType.Read) },
                { "Pressure", new FunctionInfo(4, 2, 9, 8, OperationType.Read) },
                { "SumFlow", new FunctionInfo(6, 2, 9, 8, OperationType.Read) },
                { "Temperature", new FunctionInfo(8, 2, 9, 8, OperationType.Read) },
                { "Battery", new FunctionInfo(10, 1, 7, 8, OperationType.Read) },
                { "Exception", new FunctionInfo(11, 1, 7, 8, OperationType.Read) },
                { "SumFlow8Bytes", new FunctionInfo(12, 4, 13, 8, OperationType.Read) },
                { "AverageFLow", new FunctionInfo(16, 2, 9, 8, OperationType.Read) },
                { "AverageFLowRemainTime", new FunctionInfo(18, 2, 9, 8, OperationType.Read) },
                { "PressureFullScale", new FunctionInfo(20, 2, 9, 8, OperationType.Read) },
                { "FlowFullScale", new FunctionInfo(22, 2, 9, 8, OperationType.Read) },
                
                { "DeviceAddress", new FunctionInfo(32, 1, 7, 8, OperationType.Read) },
                { "MainDisplayContent", new FunctionInfo(33, 1, 7, 8, OperationType.Read) },
                { "StandardTemprature", new FunctionInfo(34, 1, 7, 8, OperationType.Read) },
                { "CommunicateParameter", new FunctionInfo(35, 1, 7, 8, OperationType.Read) },
                { "SetFlow", new FunctionInfo(40, 2, 9, 8, OperationType.Read) },
                { "ValveControl", new FunctionInfo(42, 1, 7, 8, OperationType.Read) },
                { "WorkingMedium", new FunctionInfo(43, 1, 7, 8, OperationType.Read) },
                { "UserCommand", new FunctionInfo(44, 1, 7, 8, OperationType.Read) },
                { "UserData", new FunctionInfo(45, 1, 7, 8, OperationType.Read) },
                { "ControlManner", new FunctionInfo(46, 1, 7, 8, OperationType.Read) },
                { "SumFlowTargetStatus", new FunctionInfo(47, 1, 7, 8, OperationType.Read) },
                { "SumFlowControl", new FunctionInfo(48, 1, 7, 8, OperationType.Read) },
                { "DnParameter", new FunctionInfo(57, 1, 7, 8, OperationType.Read) },
                { "5XProductTypePART1", new FunctionInfo(96, 4, 13, 8, OperationType.Read) },
                {"5XProductTypePART2", new FunctionInfo(124, 4, 13, 8, OperationType.Read) },
                
                { "GetSoftVersion", new FunctionInfo(100, 1, 7, 8, OperationType.Read) },
                { "GetHardVersion", new FunctionInfo(101, 1, 7, 8, OperationType.Read) },
                { "SoftVersionMinor", new FunctionInfo(154, 1, 7, 8, OperationType.Read) },
                { "SoftVersionPatch", new FunctionInfo(155, 1, 7, 8, OperationType.Read) },
                { "GetFlowRange", new FunctionInfo(102, 2, 9, 8, OperationType.Read) },
                { "PressureUnit", new FunctionInfo(58, 1, 7, 8, OperationType.Read) },
                { "FlowUnit", new FunctionInfo(59, 1, 7, 8, OperationType.Read) },
                { "SumFlowUnit", new FunctionInfo(60, 1, 7, 8, OperationType.Read) },
                { "TempUnit", new FunctionInfo(61, 1, 7, 8, OperationType.Read) },
                { "OldVersionUnit", new FunctionInfo(104, 1, 7, 8, OperationType.Read) },
                { "OldProductType", new FunctionInfo(96, 3, 11, 8, OperationType.Read) },
                { "CustomizedFuncLow", new FunctionInfo(107, 1, 7, 8, OperationType.Read) },
                { "ProductType", new FunctionInfo(132, 12, 29, 8, OperationType.Read) },
                { "MixedMedium", new FunctionInfo(64, 32, 69, 8, OperationType.Read) },
                { "PollTask", new FunctionInfo(0, 12, 29, 8, OperationType.Read) },
            };
        }

        /// <summary>
        /// A null name throws ArgumentNullException from ContainsKey; an unknown name returns null,
        /// and a known one returns the instance stored in the table rather than a copy.
        /// </summary>
        public static FunctionInfo GetFunctionInfo(string functionName)
        {
            if (!FunctionTable.ContainsKey(functionName))
            {
                return null;
            }

            return FunctionTable[functionName];
        }
    }
}
