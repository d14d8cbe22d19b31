/*
 * Reads a control XML file and a data XML file, sends their text with a username and password to
 * the form web service's processForm operation, and writes the reply to a response file as UTF-16.
 * Each failure stage ends the process with its own exit code: 1 for a wrong argument count, 2 for
 * a missing input file, 3 for a read error, 4 for a failed service call and 5 for a failed write,
 * while 0 means success. log4net is configured from the application configuration, and
 * ProcessException logs an exception together with its inner exceptions.
 */
using log4net;

using BrineRel.ZALRAVIOTestsystem;

using System;
using System.Linq;
using System.Text;
using System.IO;

namespace BrineRel
{
    class WebserviceClientConsoleDemo
    {
        /// <summary>
        /// Assigned at the start of Main; ReadFileContent and ProcessException write to it, so
        /// neither may run before that assignment.
        /// </summary>
        private static ILog logger;
        static void Main(string[] args)
        {
            log4net.Config.XmlConfigurator.Configure();
            logger = LogManager.GetLogger(typeof(WebserviceClientConsoleDemo));
            if (args.Length != 5)
            {
                logger.Error("Wrong number of parameters: ");
                for (int index = 0; index < args.Length; index++)
                {
                    // Position 1 holds the password, so it is logged masked.
                    logger.Error(index == 1 ? "********" : args[index]);
                }
                logger.Info("Call:");
                logger.Info("ZALRAVIOESConsoleDemo username password controlxml.file dataxml.file response.file");
                // Exiting here keeps the code below from indexing past the end of args.
                Environment.Exit(1);
            }
            string iusername = args[0];
            string ipassword = args[1];
            string iControlXmlFilePath = args[2];
            string iDataXmlFilePath = args[3];
            string oResponseFilePath = args[4];

            StringBuilder controlXmlStringBuilder = new StringBuilder();
            StringBuilder dataXmlStringBuilder = new StringBuilder();
            StringBuilder returnStringBuilder = new StringBuilder();

            FileInfo controlXmlFile = new FileInfo(iControlXmlFilePath);
            FileInfo dataXmlFile = new FileInfo(iDataXmlFilePath);
            FileInfo oResponseFile = new FileInfo(oResponseFilePath);

            // Only the two input files must exist; the response file is created if absent.
            if(controlXmlFile.Exists && dataXmlFile.Exists)
            {
                logger.Debug("controxml.file and dataxml.file exist");
                try
                {
                    ReadFileContent(ref controlXmlStringBuilder, controlXmlFile);
                    ReadFileContent(ref dataXmlStringBuilder, dataXmlFile);

                    using (FormWebServiceClient webserviceClient = new FormWebServiceClient())
                    {
                        webserviceClient.ClientCredentials.UserName.UserName = iusername;
                        webserviceClient.ClientCredentials.UserName.Password = ipassword;
                        // The builder starts empty, so afterwards it holds exactly the string
                        // processForm returned.
                        returnStringBuilder.Append(webserviceClient.processForm(controlXmlStringBuilder.ToString(), dataXmlStringBuilder.ToString()));
                        logger.Debug("web service method: processform called");
                    }
                }
                catch(Exception e)
                {
                    logger.Error("Web service call failed - please check the user credentials. If the error persists please call the technical support team.");
                    ProcessException(e);
                    // Exiting here skips the write step, so no response file is created or
                    // replaced after a failed call.
                    Environment.Exit(4);
                }
                try
                {
                    if(oResponseFile.Exists)
                    {
                        oResponseFile.Delete();
                        logger.Debug("Existing file deleted: " + oResponseFilePath);
                    }
                    using (FileStream resultFileStream = new FileStream(oResponseFilePath, FileMode.Create, FileAccess.Write))
                    using (StreamWriter resultFileWriter = new StreamWriter(resultFileStream, Encoding.Unicode))
                    {
                        resultFileWriter.Write(returnStringBuilder.ToString());
                        resultFileWriter.Flush();
                    }
                    logger.Debug("result written to file: " + oResponseFilePath);
                }
                catch(Exception e)
                {
                    logger.Error("Unnable to write result to file: " + oResponseFilePath);
                    ProcessException(e);
                    Environment.Exit(5);
                }
                logger.Info("web service call was successful");
                Environment.Exit(0);
                return;
            }
            logger.Error("controlxml and/or dataxml file(s) missing");
            // Reached only when the control file, the data file or both are missing.
            Environment.Exit(2);            
        }

        /// <summary>
        /// Appends the file's lines to the builder with their line breaks dropped, so "&lt;a&gt;",
        /// "&lt;b/&gt;" and "&lt;/a&gt;" on three lines become "&lt;a&gt;&lt;b/&gt;&lt;/a&gt;". On
        /// any read error it exits with code 3, so callers never continue with partial content.
        /// </summary>
        private static void ReadFileContent(ref StringBuilder inoutStringBuilder, FileInfo inXmlFile)
        {
            try
            {
                using (FileStream xmlfileStream = inXmlFile.OpenRead())
                using (StreamReader xmlFileStreamReader = new StreamReader(xmlfileStream))
                {
                    xmlFileStreamReader.BaseStream.Seek(0, SeekOrigin.Begin);
                    // Peek returns -1 at the end of the stream, so the loop stops after the last
                    // line.
                    while (xmlFileStreamReader.Peek() > -1)
                    {
                        inoutStringBuilder.Append(xmlFileStreamReader.ReadLine());
                    }
                }
            }
            catch(Exception inException)
            {
                logger.Error("reading of xml file: " + inXmlFile.Name + " failed");
                ProcessException(inException);
                Environment.Exit(3);
            }

        }

        /// <summary>
        /// Logs the outermost exception first, then recurses into each inner exception until
        /// InnerException is null.
        /// </summary>
        private static void ProcessException(Exception inException)
        {
            logger.Error("Exception: ", inException);
            if (inException.InnerException != null)
            {
                ProcessException(inException.InnerException);
            }
        }

    }
}
