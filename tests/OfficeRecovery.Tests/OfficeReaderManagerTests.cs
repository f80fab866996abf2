using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using PrinoVex.Office.IOffice;
using PrinoVex.Office.Params;
using Xunit;

namespace OfficeRecovery.Tests
{
    public class OfficeReaderManagerTests : OfficePackages
    {
        /// <summary>
        /// The program's own join: OfficeReaderManager loads OfficeReader.dll by path, calls its
        /// factory with the reader's key and hands back the reader as the contract's IOfficeReader.
        /// </summary>
        [Fact]
        public void GetOfficeReader_LoadsTheReaderByPathAsTheProgramDoes()
        {
            // Called only to set ProductName to Word before the program's manager runs; the reader
            // it returns is not used.
            CreateReader(Word);
            // The program's assembly name is the same as the Word product name.
            Assembly program = Assembly.Load("PrinoVex Word Recovery");
            Type paramsType = program.GetType("OfficeRecoveryUIComponent.Reader.Manager.OfficeReaderParams");
            object readerParams = Activator.CreateInstance(paramsType);
            paramsType.GetProperty("DllPath").SetValue(readerParams, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OfficeReader.dll"));
            paramsType.GetProperty("FactoryclassName").SetValue(readerParams, "OfficeReaderFactory");
            paramsType.GetProperty("Parameters").SetValue(readerParams, new object[] { ReaderKey });
            // true allows a constructor that is not public.
            object manager = Activator.CreateInstance(program.GetType("OfficeRecoveryUIComponent.Manager.Office.OfficeReaderManager"), true);

            var reader = (IOfficeReader)manager.GetType().GetMethod("GetOfficeReader", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, new[] { readerParams });

            Assert.NotNull(reader);
            // This reader was not built by CreateReader, so it has to be subscribed here before
            // Files.Single can see its file.
            reader.eventFileFound += Files.Add;
            Assert.True(reader.RepairFile(new OfficeParams { RepairFileList = new List<string> { WritePackage(Word, "letter.docx") }, RepairMode = OfficeParams.RepairType.ADVANCED }));
            Assert.True(Files.Single().RepairStatus);
        }
    }
}
