using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using Quabetro.Infrastructure.Events;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;

namespace Quabetro.Infrastructure
{
    public static class Utility
    {
        #region consts
        private const uint TH32CS_SNAPPROCESS = 0x00000002;
        #endregion

        public enum MiniDumpType
        {
            Normal = 0x00000000,
            WithDataSegs = 0x00000001,
            /// <summary>
            /// The complete accessible memory of the process.
            /// </summary>
            WithFullMemory = 0x00000002,
            /// <summary>
            /// Adds an extra stream with handle informations
            /// </summary>
            WithHandleData = 0x00000004,
            FilterMemory = 0x00000008,
            ScanMemory = 0x00000010,
            WithUnloadedModules = 0x00000020,
            WithIndirectlyReferencedMemory = 0x00000040,
            FilterModulePaths = 0x00000080,
            WithProcessThreadData = 0x00000100,
            WithPrivateReadWriteMemory = 0x00000200,
            WithoutOptionalData = 0x00000400,
            WithFullMemoryInfo = 0x00000800,
            WithThreadInfo = 0x00001000,
            WithCodeSegs = 0x00002000,
            WithoutAuxiliaryState = 0x00004000,
            WithFullAuxiliaryState = 0x00008000
        }

        public static class MiniDump
        {
            #region imports
            [DllImport("DbgHelp.dll", CharSet = CharSet.None, SetLastError = true, ExactSpelling = false, PreserveSig = true, CallingConvention = CallingConvention.StdCall)]
            static extern Boolean MiniDumpWriteDump(IntPtr hProcess, Int32 processId, IntPtr fileHandle, MiniDumpType dumpType, IntPtr excepInfo, IntPtr userInfo, IntPtr extInfo);


            /// <summary>
            /// Uses the win32 function: GetCurrentThreadId() to get the thread ID of the current thread.
            /// </summary>
            /// <returns></returns>
            [DllImport("kernel32.dll")]
            static extern int GetCurrentThreadId();
            #endregion

            #region struct
            struct MakeDumpArgs
            {
                public String path;
                public MiniDumpType type;
            }

            struct MinidumpExceptionInfo
            {
                public Int32 ThreadId;
                public IntPtr ExceptionPointers;
                public Boolean ClientPointers;
            }
            #endregion

            #region fields
            private static Int32 _mDumpError;

            private static MakeDumpArgs _mArgs;

            private static MinidumpExceptionInfo _mMei;
            #endregion

            #region methods

            /// <summary>
            /// trys to dump.
            /// </summary>        
            /// <returns>true if no error thrown, false otherwise</returns>
            public static Boolean TryDump(String dumpPath,
                                                   MiniDumpType dumpType)
            {
                Thread thread;

                _mArgs.path = dumpPath;
                _mArgs.type = dumpType;


                // use the pointers from the current exception
                _mMei.ThreadId = GetCurrentThreadId();
                _mMei.ExceptionPointers = Marshal.GetExceptionPointers();
                _mMei.ClientPointers = false;

                // starting the new thread
                thread = new Thread(MakeDump);

                thread.Start();
                thread.Join();

                return _mDumpError == 0;
            }

            private static void MakeDump()
            {
                try
                {
                    using (var dumpFile = new FileStream(_mArgs.path, FileMode.Create))
                    {
                        var currentProcess = Process.GetCurrentProcess();
                        var exceptionInfoPtr = Marshal.AllocHGlobal(Marshal.SizeOf(_mMei));
                        Marshal.StructureToPtr(_mMei, exceptionInfoPtr, false);

                        // The exception information is passed whenever there are exception pointers; ClientPointers
                        // stays false because they point into this process.
                        _mDumpError = MiniDumpWriteDump(currentProcess.Handle, currentProcess.Id, dumpFile.SafeFileHandle.DangerousGetHandle(), _mArgs.type, _mMei.ExceptionPointers != IntPtr.Zero ? exceptionInfoPtr : IntPtr.Zero, IntPtr.Zero, IntPtr.Zero)
                                          ? 0
                                          : Marshal.GetLastWin32Error();

                        Marshal.FreeHGlobal(exceptionInfoPtr);
                    }
                }
                catch (Exception e)
                {
                    // A file that cannot be made fails the dump; TryDump then returns false.
                    _mDumpError = Marshal.GetHRForException(e);
                }
            }
            #endregion
        }

        /// <summary>
        /// Gets the name of the temporary file.
        /// </summary>
        /// <returns></returns>
        public static String GetTemporaryFilename()
        {
            return GetTemporaryFilename(".tmp");
        }

        /// <summary>
        /// Gets the name of the temporary file.
        /// </summary>
        /// <param name="extension">The extension.</param>
        /// <returns></returns>
        public static String GetTemporaryFilename(String extension)
        {
            if (extension[0] != '.')
            {
                extension = "." + extension;
            }

            var path = Path.GetTempFileName();

            File.Delete(path);

            return path.Replace(".tmp", extension);
        }

        /// <summary>
        /// Check if date is in range.
        /// </summary>
        /// <param name="input">
        /// Date
        /// </param>
        /// <param name="start">
        /// Date from
        /// </param>
        /// <param name="end">
        /// Date to
        /// </param>
        public static bool Between(this DateTime input, DateTime start, DateTime end)
        {
            return (input >= start) && (input <= end);
        }

        public static string ToHexString(this Byte[] bits)
        {
            var sb = new StringBuilder();
            bits.ForEach(x => sb.Append(x.ToString("X2")));
            return sb.ToString();
        }

        #region xml

        /// <summary>
        /// Читает поток до конца, сохраняя данные во внутреннем буфере
        /// </summary>
        /// <param name="stream">Поток</param>
        /// <param name="initialLength">Размер буфера</param>
        /// <returns>Массив байт</returns>
        public static byte[] ReadFully(this Stream stream, int initialLength = -1)
        {
            // If we've been passed an unhelpful initial length, just
            // use 32K.
            if (initialLength < 1)
            {
                initialLength = 32768;
            }

            var buffer = new byte[initialLength];
            int read = 0;

            int chunk;
            while ((chunk = stream.Read(buffer, read, buffer.Length - read)) > 0)
            {
                read += chunk;

                // If we've reached the end of our buffer, check to see if there's
                // any more information
                if (read == buffer.Length)
                {
                    int nextByte = stream.ReadByte();

                    // End of stream? If so, we're done
                    if (nextByte == -1)
                    {
                        return buffer;
                    }

                    // Nope. Resize the buffer, put in the byte we've just
                    // read, and continue
                    var newBuffer = new byte[buffer.Length * 2];
                    Array.Copy(buffer, newBuffer, buffer.Length);
                    newBuffer[read] = (byte)nextByte;
                    buffer = newBuffer;
                    read++;
                }
            }
            // Buffer is now too big. Shrink it.
            var finalBuffer = new byte[read];
            Array.Copy(buffer, finalBuffer, read);
            return finalBuffer;
        }

        #endregion

        #region файловые операции

        // Ссылка из библиотеки kernel32.dll
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr CreateToolhelp32Snapshot(UInt32 dwFlags, UInt32 th32ProcessID);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool CloseHandle(IntPtr hObject);

        // Ссылка из библиотеки kernel32.dll
        [DllImport("kernel32.dll")]
        static extern Boolean Process32First(IntPtr hSnapshot, ref PROCESSENTRY32 lppe);

        // Ссылка из библиотеки kernel32.dll
        [DllImport("kernel32.dll")]
        static extern bool Process32Next(IntPtr hSnapshot, ref PROCESSENTRY32 lppe);


        /// <summary>
        /// Проверяет является ли файл заблокированым другим Процессом
        /// </summary>
        /// <param name="fileName">Имя файла</param>
        /// <returns>
        /// true if file an locked
        /// </returns>
        public static bool IsFileLocked(this string fileName)
        {
            // Используем стандартный метод  для проверки файлов
            FileStream fs = null;
            FileInfo file = new FileInfo(fileName);
            try
            {
                fs = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException)
            {
                return true;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
            return false;
        }

        #region Структуры

#pragma warning disable 649

        struct PROCESSENTRY32
        {
            public UInt32 dwSize;
            public UInt32 cntUsage;
            public UInt32 th32ProcessID;
            public IntPtr th32DefaultHeapID;
            public UInt32 th32ModuleID;
            public UInt32 cntThreads;
            public UInt32 th32ParentProcessID;
            public Int32 pcPriClassBase;
            public UInt32 dwFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]

            public string szExeFile;
        }
#pragma warning restore 649
        #endregion
        #endregion

        #region DateTime

        public static DateTime EndOfDay(this DateTime date)
        {
            // DateTime.MaxValue == 31.12.9999 23:59:59
            return date.Date.AddSeconds(86399); //SecondsPerDay - 1
        }

        #endregion

        #region ObservableCollection

        /// <summary>
        /// Добавляет элемент в конец коллекции
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <param name="item"></param>
        public static void SafeAdd<T>(this ObservableCollection<T> collection, T item)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() => collection.Add(item));
        }

        /// <summary>
        /// Безопасно удаляет элемент из коллекции
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <param name="item"></param>
        public static void SafeRemove<T>(this ObservableCollection<T> collection, T item)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() => collection.Remove(item));
        }

        #endregion

        #region Linq

        public static bool None<TSource>(this IEnumerable<TSource> source)
        {
            return !source.Any();
        }

        #endregion

        /// <summary>
        /// Validate xml by xsd
        /// </summary>
        /// <param name="xml">xml data</param>
        /// <param name="embeddedResource">xsd-schema</param>
        /// <param name="errors">validation errors</param>
        /// <returns>true - data is valid</returns>
        public static bool IsValidXml(byte[] xml, Stream embeddedResource, out IEnumerable<string> errors)
        {
            var errorList = new List<string>();
            errors = errorList;

            try
            {
                var schema = XmlSchema.Read(embeddedResource, null);
                var settings = new XmlReaderSettings();
                settings.Schemas.Add(schema);
                settings.ValidationType = ValidationType.Schema;
                var xmlStream = new MemoryStream(xml);
                xmlStream.Position = 0;

                using (var reader = XmlReader.Create(xmlStream, settings))
                {
                    var doc = new XmlDocument();
                    doc.Load(reader);
                    ValidationEventHandler eventHandler =
                        (sender, args) => errorList.Add(string.Format(@"{0} - {1}", args.Severity, args.Message));
                    doc.Validate(eventHandler);
                }

                return true;
            }
            catch (Exception e)
            {
                errorList.Add(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// ForEach Extension method
        /// </summary>
        /// <typeparam name="T">ienumerable type</typeparam>
        /// <param name="ienumerable">ienumerable data</param>
        /// <param name="action">the action applied to all elements</param>
        /// <example>
        /// attributes.ForEach(att => att.ATTDATE = DateTime.Now)
        /// </example>
        public static void ForEach<T>(this IEnumerable<T> ienumerable, Action<T> action)
        {
            if (ienumerable == null)
                return;

            foreach (var element in ienumerable)
                action(element);
        }

        /// <summary>
        /// проверяет является ли IEnumerable eq. null или Count eq. 0
        /// </summary>        
        /// <param name="list">тип</param>
        /// <returns><value>true</value>, если  ==null или Count == 0</returns>
        public static bool IsNullOrEmpty<T>(this List<T> list)
        {
            return list == null || list.Count == 0;
        }

        /// <summary>
        /// Проверяет является ли IEnumerable eq. null или Count eq. 0
        /// </summary>
        /// <typeparam name="T">тип</typeparam>
        /// <param name="items">Набор данных</param>
        /// <returns>
        /// <value>true</value> - если  == null или Count == 0
        /// </returns>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
        {
            return items == null || items.Count() == 0;
        }

        /// <summary>
        /// ForEach Extension method
        /// </summary>
        /// <param name="ienumerable">tobject data</param>
        /// <param name="action">the action applied to all elements</param>
        public static void ForEach(this IEnumerable ienumerable, Action<object> action)
        {
            foreach (var element in ienumerable)
                action(element);
        }

        /// <summary>
        /// Gets the subscription log message.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="threadOption">The thread option.</param>
        /// <param name="sender">The sender.</param>
        public static string GetSubscriptionLogMessage(MulticastDelegate action, ThreadOption threadOption, object sender)
        {
            return string.Format("{0} is being subscribed to by {1} on the {2}", sender, action.Target, threadOption);
        }

        #region Region

        public static SingleActiveRegion GetRegion(this IRegionManager regionManager, string region)
        {
            return (SingleActiveRegion)regionManager.Regions[region];
        }

        public static void ShowInRegion(this SingleActiveRegion region, object obj, string title)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() => ShowView(region, obj, title));
        }

        public static void ShowInRegion(this SingleActiveRegion region, object obj)
        {
            ShowInRegion(region, obj, null);
        }

        private static void ShowView(SingleActiveRegion region, object obj, string title)
        {
            var viewModel = obj as ViewModel;
            object view = obj;

            if (viewModel != null)
                view = viewModel.View;

            if (view == null)
                while (region.Views.FirstOrDefault() != null)
                    region.Remove(region.Views.FirstOrDefault());
            else
            {
                if (!region.Views.Any(o => o == view))
                    region.Add(view);
                region.Activate(view);
            }

            if (region == ServiceLocator.Current.GetInstance<IRegionManager>().Regions["MainNavigationRegion"])
                ServiceLocator.Current.GetInstance<MainNavigationViewChanged>().Publish(new MainNavigationViewChangedArgs(view, title));
        }

        #endregion

        /// <summary>
        /// Вернуть родительский процесс
        /// </summary>
        /// <returns></returns>
        public static Process GetParentProcess()
        {
            // Предок текущего процесса
            int parentPid = 0;

            int ourPid = Process.GetCurrentProcess().Id;
            IntPtr hSnapshot = CreateToolhelp32Snapshot(TH32CS_SNAPPROCESS, 0);

            if (hSnapshot == IntPtr.Zero)
                return null;

            PROCESSENTRY32 procInfo = new PROCESSENTRY32();
            procInfo.dwSize = (uint)Marshal.SizeOf(typeof(PROCESSENTRY32));

            if (!Process32First(hSnapshot, ref procInfo))
            {
                CloseHandle(hSnapshot);
                return null;
            }

            do
            {
                // Save parent PID of our process
                // stop enumerating if we already found it (the loop will continue
                // until break or end of enumeration)
                if (ourPid == procInfo.th32ProcessID)
                    parentPid = ((int)procInfo.th32ParentProcessID);

            } while (parentPid == 0 && Process32Next(hSnapshot, ref procInfo));
            CloseHandle(hSnapshot);

            if (parentPid <= 0)
                return null;

            // Получили Pid предка
            try
            {
                return Process.GetProcessById(parentPid);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }
    }
}
