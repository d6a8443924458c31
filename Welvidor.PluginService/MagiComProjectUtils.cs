/*
 * Sends product-data requests to the MagiCAD project through the MagiCom singleton, and sets a
 * drawing flag that turns off the project file access check. Each add request is an XML
 * ManageProductData message with an "Add" function. It names the QPD source by file path, by a
 * stream loaded into a numbered binary variable, or both. A device request adds a product family
 * and an optional symbol model, and a duct or pipe series request adds a series ID. The public
 * overloads only choose which of path or stream is passed. The private workers fill the binary
 * variables before sending and free them afterwards, because the message refers to the variables
 * by number.
 */
using System;
using System.IO;
using System.Xml;
using log4net;

namespace Welvidor.PluginService
{
    public static class MagiComProjectUtils
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(MagiComProjectUtils));

        /// <summary>
        /// If Naviswork create the MagiCAD project file from external application, MagiCAD does not check project file access.
        /// This method disables the such check.
        /// </summary>
        public static void DisableMagiCADProjectFileAccessChecks()
        {
             // The empty part name addresses the drawing root; the flag 1 turns the check off.
             MagiComAttributeUtils.SetPartAtt("", "/dwg/flag/noPrjFileAccessCheck", 1);
        }

        /// <summary>
        /// Worker for all device overloads. It loads the QPD stream into binary variable 0 and the
        /// symbol model into variable 1, writes the ManageProductData XML naming those variables,
        /// sends it, and then frees variable 1 and then variable 0. Each binary variable step runs
        /// only when its stream is non-null. Length and scaling method are used only when a symbol
        /// model stream is given.
        /// </summary>
        private static void AddDeviceToMagiCADProject(string qbase_file_path, 
                                                      Stream qbase_stream,
                                                      string class_name,
                                                      string user_code,
                                                      string family_id,
                                                      string product_id,
                                                      Stream symbol_gm_model_stream,
                                                      int symbol_length,
                                                      string symbol_scaling_method)
        {
            

            // Slot 0 carries the QPD data. The XML's QPD/binvar element refers to it by this
            // number, so the two must match.
            int qbase_binvar = 0;

            if (qbase_stream != null)
            {
                try
                {
                    MagiComAttributeUtils.BinVariableSetData(qbase_binvar, qbase_stream);
                }
                catch (Exception e)
                {
                    Log.Error("Can't set qbase_stream data to binary variable.", e);
                    // The original exception is logged above. The rethrown ArgumentException keeps
                    // only its message, not the exception itself.
                    throw new ArgumentException("Can't set qbase_stream data to binary variable " + e.Message);
                }
            }

            // Slot 1 carries the symbol model. A different slot from the QPD data lets both be
            // held at the same time for one request.
            int symbol_gm_model_binvar = 1;

            if (symbol_gm_model_stream != null)
            {
                try
                {
                    MagiComAttributeUtils.BinVariableSetData(symbol_gm_model_binvar, symbol_gm_model_stream);
                }
                catch (Exception e)
                {
                    Log.Error("Can't set symbol_gm_model_stream data to binary variable.", e);
                    throw new ArgumentException("Can't set symbol_gm_model_stream data to binary variable " + e.Message);
                }
            }

            // The XmlWriter writes into this StringBuilder. The text is complete only after the
            // writer is flushed and closed further down.
            System.Text.StringBuilder msg = new System.Text.StringBuilder();
            XmlWriter writer = XmlWriter.Create(msg);

            writer.WriteStartElement("ManageProductData");

            writer.WriteStartElement("Function");
            writer.WriteElementString("Name", "Add");
            writer.WriteEndElement();

            // The QPD element is written when there is a non-empty path or a stream, and each
            // child appears only for the source given. For example, path "a.qpd" with no stream
            // gives a QPD element holding only a Filename child. The public overloads pass only
            // one of the two, but this worker would write both if both were set.
            if ((qbase_file_path != null && qbase_file_path.Length > 0) || qbase_stream != null)
            {
                writer.WriteStartElement("QPD");
                if (!string.IsNullOrEmpty(qbase_file_path))
                {
                    writer.WriteElementString("Filename", qbase_file_path);
                }
                if (qbase_stream != null)
                {
                    writer.WriteElementString("binvar", qbase_binvar.ToString());
                }
                writer.WriteEndElement();
            }

            writer.WriteStartElement("QPDClass");
            writer.WriteElementString("Name", class_name);
            writer.WriteEndElement();

            // Usercode and Productfamilykey are always written, while Productkey below is left out
            // when the product id is null or empty.
            writer.WriteElementString("Usercode", user_code);
            writer.WriteElementString("Productfamilykey", family_id);

            if (!string.IsNullOrEmpty(product_id))
            {
                writer.WriteElementString("Productkey", product_id);
            }

            // The symbol block points at binary variable 1 and carries the length as written by
            // int.ToString. When no scaling method is given, it falls back to "Nonuniform".
            if (symbol_gm_model_stream != null)
            {
                writer.WriteStartElement("symbol");

                writer.WriteStartElement("Source");
                    writer.WriteStartElement("gm_model");
                    writer.WriteElementString("binvar", symbol_gm_model_binvar.ToString());
                    writer.WriteEndElement();
                writer.WriteEndElement();

                writer.WriteElementString("Length", symbol_length.ToString());
                writer.WriteElementString("ScalingMethod", string.IsNullOrEmpty(symbol_scaling_method) ? "Nonuniform" : symbol_scaling_method);

                writer.WriteEndElement();
            }
           
            // This closes the root element. Flush and Close then push the buffered output into
            // msg, which is needed before msg is read.
            writer.WriteEndElement();
            writer.Flush();
            writer.Close();

            // The message is sent while both binary variables still hold their data, which is why
            // they are freed only after this call.
            MagiCom.GetInstance().ManageProductData(msg.ToString());

            // The variables are freed in reverse order of setting: symbol first, then QPD. A
            // failure to free is logged and rethrown as a plain Exception carrying the message.
            if (symbol_gm_model_stream != null)
            {
                try
                {
                    MagiComAttributeUtils.BinVariableFree(symbol_gm_model_binvar);
                }
                catch (Exception e)
                {
                    Log.Error("Can't free symbol_gm_model_stream binary variable.", e);
                    throw new Exception("Can't free symbol_gm_model_stream binary variable " + e.Message);
                }
            }

            if (qbase_stream != null)
            {
                try
                {
                    MagiComAttributeUtils.BinVariableFree(qbase_binvar);
                }
                catch (Exception e)
                {
                    Log.Error("Can't free qbase_stream binary variable.", e);
                    throw new Exception("Can't free qbase_stream binary variable " + e.Message);
                }
            }

        }

        /// <summary>
        /// Adds a device to the MagiCAD project.
        /// </summary>
        /// <param name="qbase_file_path">QPD file name.</param>
        /// <param name="class_name">Class name.</param>
        /// <param name="user_code">User code.</param>
        /// <param name="family_id">Family id.</param>
        /// <param name="product_id">Product id.</param>
        public static void AddDeviceToMagiCADProject(string qbase_file_path, 
                                                     string class_name, 
                                                     string user_code, 
                                                     string family_id, 
                                                     string product_id)
        {

            // This is the path-only form: no QPD stream and no symbol. Since no symbol stream is
            // passed, the length 0 and null scaling method are never written.
            AddDeviceToMagiCADProject(qbase_file_path, null, class_name, user_code, family_id, product_id, null, 0, null);
        }

        public static void AddDeviceToMagiCADProject(Stream qbase_stream,
                                                     string class_name,
                                                     string user_code,
                                                     string family_id,
                                                     string product_id)
        {

            // This is the stream-only form. The QPD data goes through binary variable 0, and no
            // Filename element is written.
            AddDeviceToMagiCADProject(null, qbase_stream, class_name, user_code, family_id, product_id, null, 0, null);
        }

        public static void AddDeviceToMagiCADProject(string qbase_file_path, 
                                                     string class_name, 
                                                     string user_code, 
                                                     string family_id, 
                                                     string product_id,
                                                     Stream symbol_gm_model_stream,
                                                     int symbol_length,
                                                     string symbol_scaling_method)
        {

            // Same as the path form, but the symbol model stream adds the symbol block with the
            // given length and scaling method.
            AddDeviceToMagiCADProject(qbase_file_path, null, class_name, user_code, family_id, product_id, symbol_gm_model_stream, symbol_length, symbol_scaling_method);
        }

        public static void AddDeviceToMagiCADProject(Stream qbase_stream, 
                                                     string class_name, 
                                                     string user_code, 
                                                     string family_id, 
                                                     string product_id,
                                                     Stream symbol_gm_model_stream,
                                                     int symbol_length,
                                                     string symbol_scaling_method)
        {

            // Stream form with a symbol. QPD data and symbol model occupy binary variables 0 and 1
            // together for this request.
            AddDeviceToMagiCADProject(null, qbase_stream, class_name, user_code, family_id, product_id, symbol_gm_model_stream, symbol_length, symbol_scaling_method);
        }

        /// <summary>
        /// Worker for the series overloads. It follows the device worker's order: set variable 0,
        /// build and send the XML, free variable 0. In place of user code, family and symbol, the
        /// message carries only a Serie element with the given ID.
        /// </summary>
        private static void AddDuctPipeSerieToMagiCADProject(string qbase_file_path,
                                                              Stream qbase_stream,
                                                              string class_name,
                                                              string serie_id)
        {

            int qbase_binvar = 0;

            if (qbase_stream != null)
            {
                try
                {
                    MagiComAttributeUtils.BinVariableSetData(qbase_binvar, qbase_stream);
                }
                catch (Exception e)
                {
                    // A failure to load the stream stops the request before any XML is built or
                    // sent.
                    throw new ArgumentException("Can't set qbase_stream data to binary variable " + e.Message);
                }
            }

            System.Text.StringBuilder msg = new System.Text.StringBuilder();
            XmlWriter writer = XmlWriter.Create(msg);

            writer.WriteStartElement("ManageProductData");

            writer.WriteStartElement("Function");
            writer.WriteElementString("Name", "Add");
            writer.WriteEndElement();

            if ((qbase_file_path != null && qbase_file_path.Length > 0) || qbase_stream != null)
            {
                writer.WriteStartElement("QPD");
                if (!string.IsNullOrEmpty(qbase_file_path))
                {
                    writer.WriteElementString("Filename", qbase_file_path);
                }
                if (qbase_stream != null)
                {
                    writer.WriteElementString("binvar", qbase_binvar.ToString());
                }
                writer.WriteEndElement();
            }

            writer.WriteStartElement("QPDClass");
            writer.WriteElementString("Name", class_name);
            writer.WriteEndElement();

            writer.WriteStartElement("Serie");
            writer.WriteElementString("ID", serie_id);
            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.Flush();
            writer.Close();

            MagiCom.GetInstance().ManageProductData(msg.ToString());

            if (qbase_stream != null)
            {
                try
                {
                    MagiComAttributeUtils.BinVariableFree(qbase_binvar);
                }
                catch (Exception e)
                {
                    Log.Error("Can't free qbase_stream binary variable.", e);
                    throw new Exception("Can't free qbase_stream binary variable " + e.Message);
                }
            }

        }

        /// <summary>
        /// Adds a duct / pipe serie to MagiCAD project.
        /// </summary>
        /// <param name="qbase_file_path">QPD file name.</param>
        /// <param name="class_name">Class name.</param>
        /// <param name="serie_id">Serie id.</param>
        public static void AddDuctPipeSerieToMagiCADProject(string qbase_file_path,
                                                            string class_name,
                                                            string serie_id)
        {
            // The path form. No binary variable is set or freed.
            AddDuctPipeSerieToMagiCADProject(qbase_file_path, null, class_name, serie_id);
        }

        public static void AddDuctPipeSerieToMagiCADProject(Stream qbase_stream, 
                                                            string class_name, 
                                                            string serie_id)
        {
            // The stream form. The QPD data travels through binary variable 0, and there is no
            // Filename element.
            AddDuctPipeSerieToMagiCADProject(null, qbase_stream, class_name, serie_id);
        }
    }
}
