/*
 * Turns the command line into one print job. It builds a Settings object whose attributed
 * properties become switches, then adds an output-device switch limited to the installed devices
 * and four commands, and parses. Unless help was asked for, it picks the device, creates the job
 * object for the chosen command with the input file, and copies the settings onto it. It then
 * gives the job a fresh temporary work folder and hands it to the device to print. Any exception
 * inside the try prints its message followed by usage.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Diagnostics;

using MelsaRia.IRDPrint;

namespace MelsaRia.IRDPrint
{
    class Program
    {
        static void Main(string[] args)
        {
            Settings settings = new Settings();

            CommandLineParser parser = new CommandLineParser(System.Environment.CommandLine, settings);

            try
            {
                List<x9Device> outputDevices = x9Device.Installed;
                var printerSettings = new PrinterSettings();
                // The first installed device is the fallback, and an empty list throws here into
                // the error path. A device whose Description equals the default printer's name
                // replaces it, and if several match, the last one wins.
                x9Device defaultDevice = outputDevices[0];
                List<string> devices = new List<string>();
                foreach (x9Device device in outputDevices)
                {
                    if (device.Description == printerSettings.PrinterName)
                    {
                        defaultDevice = device;
                    }
                    devices.Add(device.Description);
                }
                // Enumerations restrict the value to an installed device's description, ignoring
                // case. DefaultValue only feeds usage text, and because no property is bound, the
                // switch reads null unless it is given.
                SwitchRecord outputDevice = new SwitchRecord("outputDevice", "The output device", typeof(string)) { DefaultValue = defaultDevice.Description, Enumerations = devices, IsOptional = true };
                parser.AddSwitch(outputDevice);
                parser.AddCommand("ird", "Print IRDs");
                parser.AddCommand("images", "Print check images");
                parser.AddCommand("rnl", "Print return notification letters");
                parser.AddCommand("crd", "Print Canadian IRDs");
                // Passing true makes Parse require a file argument after the command and switches,
                // unless help was asked for.
                parser.Parse(true);

                object oHelp = parser["help"];
                string command = parser.Command;
                string file = parser.File;

                // When help is requested, usage was already printed during Parse and nothing else
                // runs.
                if (oHelp == null || !((bool)oHelp))
                {
                    // Parse only returns with one of the four registered commands, so the switch
                    // below always finds a case.
                    if (!string.IsNullOrWhiteSpace(command))
                    {
                        x9Device device = defaultDevice;
                        object oDeviceDescription = parser["outputDevice"];
                        if (oDeviceDescription != null)
                        {
                            // Parse has already checked the value against these descriptions; it
                            // is matched again ignoring case, and no match keeps the default
                            // device.
                            foreach (x9Device filter in outputDevices)
                            {
                                if (string.Compare((string)oDeviceDescription, filter.Description, true) == 0)
                                {
                                    device = filter;
                                    break;
                                }
                            }
                        }

                        Console.WriteLine();
                        Console.WriteLine("OutputDevice: " + device.Description);
                        settings.Dump();

                        x9IRD theIRD = null;
                        // Each job type is assigned to an x9IRD variable, so the settings below
                        // apply to all of them in the same way.
                        switch (command)
                        {
                            case "crd":
                                theIRD = new x9CRD(file);
                                break;
                            case "images":
                                theIRD = new x9Images(file);
                                break;
                            case "ird":
                                theIRD = new x9IRD(file);
                                break;
                            case "rnl":
                                theIRD = new x9RNL(file);
                                break;
                        }

                        // Printer devices get zero offsets, unit scaling and the default tray,
                        // plus the density, the printer type and an optional output file from the
                        // settings.
                        if (device is x9Printer)
                        {
                            theIRD.BackSideOffsets = new PointF(0, 0);
                            theIRD.FrontSideOffsets = new PointF(0, 0);
                            theIRD.BackSideScaling = new PointF(1.0F, 1.0F);
                            theIRD.FrontSideScaling = new PointF(1.0F, 1.0F);
                            theIRD.MainTray = x9Tray.Default;
                            theIRD.PrintDensity = settings.PrintDensity;
                            theIRD.SeparatorTray = x9Tray.Default;
                            theIRD.PrinterType = settings.PrinterType;
                            if (!string.IsNullOrWhiteSpace(settings.File))
                            {
                                theIRD.OutputToFileDestination = settings.File;
                            }
                        }
                        // File devices need --file; the check runs before the shared settings are
                        // copied.
                        if (device is x9File)
                        {
                            if (string.IsNullOrWhiteSpace(settings.File))
                            {
                                throw new ArgumentException("Output device requires a file.");
                            }
                            theIRD.OutputToFileDestination = settings.File;
                        }
                        theIRD.CreationDate = settings.CreationDate;
                        theIRD.CreatorRoutingNumber = settings.RouteNumber;
                        theIRD.DPI = settings.DPI;
                        theIRD.GenerateSeparatorPages = settings.GenerateSeparatorPages;
                        theIRD.IsQualifiedReturn = settings.QualifiedReturn;
                        theIRD.nUp = settings.nUp;
                        theIRD.ReverseFrontAndBack = settings.ReverseFrontAndBack;
                        theIRD.Void = settings.Void;

                        // Each range is set to the whole int span, from Int32.MinValue to
                        // Int32.MaxValue.
                        theIRD.CashLetterRange = new Range(Int32.MinValue, Int32.MaxValue);
                        theIRD.BundleRange = new Range(Int32.MinValue, Int32.MaxValue);
                        theIRD.ItemRange = new Range(Int32.MinValue, Int32.MaxValue);

                        //A temp folder to write output to
                        string dirTemp = Path.GetTempPath();
                        //Create a unique subfolder under the temp directory
                        dirTemp = Path.Combine(dirTemp, Guid.NewGuid().ToString() + "." + Process.GetCurrentProcess().Id.ToString());
                        Directory.CreateDirectory(dirTemp);
                        theIRD.WorkDirectory = dirTemp;

                        device.Print(theIRD);
                    }
                }
            }
            catch (Exception e)
            {
                // This can run before Parse has set ApplicationName; concatenating null leaves
                // 'usage: ' with no name.
                Console.WriteLine("ERROR: " + e.Message);
                parser.ShowUsage();
            }
        }
    }
}
