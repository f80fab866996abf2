/*
 * Holds, as compile-time constants, the strings the readers need to rebuild an Open XML package:
 * folder and part names, the content types written to [Content_Types].xml, the relationship ids,
 * types and targets written to .rels files, and the names of the readers' own output. Several
 * constants are aliases of others, so changing the source constant changes every alias with it.
 * Part names come in three shapes: bare file names, full paths, and leading-slash fragments with
 * no number or extension that match a whole family of numbered parts.
 */
namespace PrinoVex.Office.Common
{
    /// <summary>
    /// Names and values of the Open XML packages the readers repair: folders and parts, content
    /// types, relationships and the readers' own output names. Part names that the readers match
    /// with Contains are written so that no name captures a part of another kind.
    /// </summary>
    internal class CommonMembers
    {
        #region Package structure
        /// <summary>
        /// The one part every package holds at its root. It maps extensions and part names to
        /// content types, and its name includes the square brackets.
        /// </summary>
        internal const string CONTENT_TYPES_XML = "[Content_Types].xml";
        internal const string RELS_FOLDER_NAME = "_rels";
        /// <summary>
        /// Alias of RELS_FOLDER_NAME, so the two always hold the same value.
        /// </summary>
        internal const string _RELS = RELS_FOLDER_NAME;
        /// <summary>
        /// Relationship files end in .rels: _rels/.rels at the package root, or
        /// word/_rels/document.xml.rels beside a part.
        /// </summary>
        internal const string RELS_XML = ".rels";
        /// <summary>
        /// Extension with its dot, for building or matching file names. EXTENSION_XML is the same
        /// value without the dot.
        /// </summary>
        internal const string XML = ".xml";
        internal const string DOC_PROPS_FOLDER = "docProps";
        internal const string WORD_DATAFOLDER = "word";
        internal const string EXCEL_DATAFOLDER = "xl";
        internal const string PPT_DATAFOLDER = "ppt";
        /// <summary>
        /// Folder names for binary content below a format folder, such as word/media or
        /// xl/embeddings.
        /// </summary>
        internal const string MEDIA = "media";
        internal const string EMBEDDINGS = "embeddings";
        internal const string ACTIVE_X = "activeX";
        internal const string PRINTER_SETTINGS = "printerSettings";
        /// <summary>
        /// THUMBNAIL_RELS is a fragment for matching names. THUMBNAIL_JPEG is the full file name
        /// kept under docProps, as THUMBNAILS_RELS_TARGET shows.
        /// </summary>
        internal const string THUMBNAIL_RELS = "thumbnail";
        internal const string THUMBNAIL_JPEG = "thumbnail.jpeg";
        /// <summary>
        /// Name of the thumbnail cache that Windows Explorer can leave in a folder. It is not a
        /// package part.
        /// </summary>
        internal const string THUMBS_DB = "Thumbs.db";
        /// <summary>
        /// First custom XML item. ITEM_PROPS1 is the name of its properties part.
        /// </summary>
        internal const string ITEM_XML = "item1.xml";
        /// <summary>
        /// Folder of the ribbon customisation parts that the CUSTOMUI relationships below point at.
        /// </summary>
        internal const string CUSTOM_UI = "customUI";

        /// <summary>Appended to the folder of the unpacked package, hence the leading separator.</summary>
        internal const string DOCUMENT_XML_PATH = "/word/document.xml";
        /// <summary>
        /// Same leading-slash form as DOCUMENT_XML_PATH, for a workbook.
        /// </summary>
        internal const string WORKBOOK_XML_PATH = "/xl/workbook.xml";
        /// <summary>
        /// Stops before the extension, so a Contains test also matches /xl/sharedStrings.xml.
        /// </summary>
        internal const string SHARED_STRINGS_XML = "/xl/sharedStrings";

        /// <summary>Joined to the package folder with a separator.</summary>
        internal const string RELS_XML_PATH = "word/_rels/document.xml.rels";
        /// <summary>
        /// Workbook counterpart of RELS_XML_PATH. Windows path APIs accept its forward slashes
        /// mixed with backslashes.
        /// </summary>
        internal const string XLS_RELS_XML_PATH = "xl/_rels/workbook.xml.rels";

        /// <summary>
        /// Bare file names of the three main parts, for matching a name without its folder.
        /// </summary>
        internal const string DOCUMENT_XML = "document.xml";
        internal const string WORKBOOK_XML = "workbook.xml";
        internal const string PRESENTATION_XML = "presentation.xml";
        #endregion

        #region Output of the readers
        /// <summary>Put between the source name and its extension by normal repair.</summary>
        internal const string REPAIRED = "_REPAIRED";

        /// <summary>Appended to the file's metadata folder, hence the leading separator.</summary>
        internal const string TEXT_EXTRACT_OUTPUT = "\\ExtractedText.txt";
        #endregion

        #region [Content_Types].xml
        /// <summary>
        /// Root element of [Content_Types].xml. Its xmlns must equal CONTENT_XMLNS_VALUE exactly,
        /// or a lookup by qualified name finds nothing.
        /// </summary>
        internal const string CONTENT_TYPES = "Types";
        internal const string XMLNS_TAG = "xmlns";
        internal const string CONTENT_XMLNS_VALUE = "http://schemas.openxmlformats.org/package/2006/content-types";
        /// <summary>
        /// A Default element pairs an Extension attribute with a ContentType. It covers every part
        /// with that extension that no Override names.
        /// </summary>
        internal const string CONTENT_DEFAULT = "Default";
        internal const string CONTENT_EXTENSION = "Extension";
        internal const string CONTENT_TYPE_ATTRIBUTE = "ContentType";
        /// <summary>
        /// An Override names one part through PartName and takes precedence over any Default for
        /// that part's extension.
        /// </summary>
        internal const string OVERRIDE = "Override";
        /// <summary>
        /// PartName values are absolute and start with a slash, e.g. /word/document.xml.
        /// Relationship targets in _rels/.rels have no leading slash.
        /// </summary>
        internal const string PARTNAME = "PartName";
        /// <summary>
        /// Extension attribute values take no dot: rels, not .rels.
        /// </summary>
        internal const string EXTENSION_RELS = "rels";
        internal const string EXTENSION_XML = "xml";
        /// <summary>
        /// Content type for the Default with Extension rels. CONTENT_TYPE_XML_VALUE serves the
        /// Default with Extension xml.
        /// </summary>
        internal const string CONTENT_TYPE_VALUE = "application/vnd.openxmlformats-package.relationships+xml";
        internal const string CONTENT_TYPE_XML_VALUE = "application/xml";
        #endregion

        #region Relationships
        /// <summary>
        /// Root element of every .rels file, in the RELATIONS_XMLNS namespace. Each Relationship
        /// child carries Id, Type and Target.
        /// </summary>
        internal const string RELATIONSHIPS = "Relationships";
        internal const string RELATIONSHIP = "Relationship";
        internal const string RELATIONS_XMLNS = "http://schemas.openxmlformats.org/package/2006/relationships";
        /// <summary>
        /// An Id must be unique within one .rels file. Other parts refer to the relationship by
        /// this Id.
        /// </summary>
        internal const string ID = "Id";
        internal const string TYPE = "Type";
        internal const string TARGET = "Target";

        /// <summary>
        /// rId1 to rId4 are the package-level relationships in _rels/.rels: one each for the main
        /// part, core properties, app properties and custom properties.
        /// </summary>
        internal const string DOCUMENT_XML_RELS_ID = "rId1";
        /// <summary>
        /// The officeDocument type marks a package's main part in all three formats, so only the
        /// target changes between readers.
        /// </summary>
        internal const string DOCUMENT_XML_RELS_TYPE = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";
        /// <summary>
        /// Targets in _rels/.rels are relative to the package root and so have no leading slash.
        /// </summary>
        internal const string DOCUMENT_XML_RELS_TARGET = "word/document.xml";
        internal const string WORKBOOK_XML_RELS_TARGET = "xl/workbook.xml";
        internal const string PRESENTATION_XML_RELS_TARGET = "ppt/presentation.xml";

        internal const string CORE_XML_RELS_ID = "rId2";
        /// <summary>
        /// PPT_CORE_XML_RELS_ID and PPT_APP_XML_RELS_ID are aliases, so PowerPoint packages use the
        /// same ids as the others for core and app properties.
        /// </summary>
        internal const string PPT_CORE_XML_RELS_ID = CORE_XML_RELS_ID;
        /// <summary>
        /// Core properties use a package/2006 relationship type, while app and custom properties
        /// use officeDocument/2006 types.
        /// </summary>
        internal const string CORE_XML_RELS_TYPE = "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties";
        internal const string CORE_XML_RELS_TARGET = "docProps/core.xml";

        internal const string APP_XML_RELS_ID = "rId3";
        internal const string PPT_APP_XML_RELS_ID = APP_XML_RELS_ID;
        internal const string APP_XML_RELS_TYPE = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/extended-properties";
        internal const string APP_XML_RELS_TARGET = "docProps/app.xml";

        internal const string CUSTOM_XML_RELS_ID = "rId4";
        internal const string CUSTOM_XML_RELS_TYPE = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/custom-properties";
        internal const string CUSTOM_XML_RELS_TARGET = "docProps/custom.xml";

        /// <summary>
        /// Relationship from a PowerPoint package to its thumbnail image, docProps/thumbnail.jpeg.
        /// </summary>
        internal const string PPT_THUMBNAIL_XML_RELS_ID = "rId4";
        internal const string THUMBNAILS_XML_RELS_TYPE = "http://schemas.openxmlformats.org/package/2006/relationships/metadata/thumbnail";
        internal const string THUMBNAILS_RELS_TARGET = "docProps/thumbnail.jpeg";

        /// <summary>
        /// Named ids rather than numbered ones, so they stay apart from rId1 to rId4.
        /// </summary>
        internal const string CUSTOMUI_RELS_ID = "rIdCustomUI";
        /// <summary>
        /// The 2006 type goes with customUI.xml and the 2007 type with customUI14.xml. Each type is
        /// paired with its own target.
        /// </summary>
        internal const string CUSTOMUI_RELS_TYPE = "http://schemas.microsoft.com/office/2006/relationships/ui/extensibility";
        internal const string CUSTOMUI_RELS_TARGET = "customUI/customUI.xml";
        internal const string CUSTOMUI14_RELS_ID = "rIdCustomUI14";
        internal const string CUSTOMUI14_RELS_TYPE = "http://schemas.microsoft.com/office/2007/relationships/ui/extensibility";
        internal const string CUSTOMUI14_RELS_TARGET = "customUI/customUI14.xml";
        #endregion

        #region Part names shared by the readers
        /// <summary>
        /// Each part name is followed by the content type for the Override that names that part.
        /// </summary>
        internal const string APP_XML = "app.xml";
        internal const string APP_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.extended-properties+xml";
        internal const string CORE_XML = "core.xml";
        internal const string CORE_ATTRIBUTE = "application/vnd.openxmlformats-package.core-properties+xml";
        internal const string CUSTOM_XML = "custom.xml";
        internal const string CUSTOM_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.custom-properties+xml";
        /// <summary>
        /// A fragment that matches /theme/theme1.xml, /theme/theme2.xml and so on, under any format
        /// folder.
        /// </summary>
        internal const string THEME1_XML = "/theme/theme";
        internal const string THEME1_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.theme+xml";
        /// <summary>
        /// Word and Excel packages use the same part name. In word it pairs with STYLES_ATTRIBUTE;
        /// in xl it pairs with XLS_STYLES_ATTRIBUTE.
        /// </summary>
        internal const string STYLES_XML = "styles.xml";
        /// <summary>
        /// Fragment for numbered parts such as /activeX/activeX1.xml. ACTIVEX_CONTENTTYPE ends in
        /// +xml, unlike ACTIVEX_ATTRIBUTE further down.
        /// </summary>
        internal const string ACTIVEX_PARTNAME = "/activeX/activeX";
        internal const string ACTIVEX_CONTENTTYPE = "application/vnd.ms-office.activeX+xml";
        /// <summary>
        /// ITEM_PROPS1 names the first item's properties part, and ITEM_PROPS_XML is the fragment
        /// for all of them. ITEM_PROPS_ATTRIBUTE is an alias of ITEM_PROPRS_ATTRIBUTES.
        /// </summary>
        internal const string ITEM_PROPS1 = "itemProps1.xml";
        internal const string ITEM_PROPRS_ATTRIBUTES = "application/vnd.openxmlformats-officedocument.customXmlProperties+xml";
        internal const string ITEM_PROPS_XML = "itemProps";
        internal const string ITEM_PROPS_ATTRIBUTE = ITEM_PROPRS_ATTRIBUTES;
        #endregion

        #region Word part names
        /// <summary>
        /// Content type of the main part of a .docx. Macro-enabled and template documents use other
        /// main-part types, and none of those is defined here.
        /// </summary>
        internal const string DOCUMENT_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml";
        internal const string STYLES_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.wordprocessingml.styles+xml";
        internal const string SETTINGS_XML = "settings.xml";
        internal const string SETTINGS_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.wordprocessingml.settings+xml";
        internal const string FONT_TABLE_XML = "fontTable.xml";
        internal const string FONT_TABLE_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.wordprocessingml.fontTable+xml";
        internal const string WEB_SETTINGS_XML = "webSettings.xml";
        internal const string WEB_SETTINGS_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.wordprocessingml.webSettings+xml";
        internal const string NUMBERING_XML = "numbering.xml";
        internal const string NUMBERING_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.wordprocessingml.numbering+xml";
        internal const string FOOTNOTES_XML = "footnotes.xml";
        internal const string FOOTNOTES_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.wordprocessingml.footnotes+xml";
        internal const string ENDNOTES_XML = "endnotes.xml";
        internal const string ENDNOTES_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.wordprocessingml.endnotes+xml";
        /// <summary>
        /// A vendor type (vnd.ms-word) rather than an openxmlformats one, as with commentsIds and
        /// commentsExtended below.
        /// </summary>
        internal const string STYLES_WITH_EFFECTS_XML = "stylesWithEffects.xml";
        internal const string STYLES_WITH_EFFECTS_ATTRIBUTES = "application/vnd.ms-word.stylesWithEffects+xml";
        /// <summary>
        /// /charts/chart matches /word/charts/chart1.xml. /header and /footer match header1.xml and
        /// footer2.xml under word.
        /// </summary>
        internal const string CHARTS = "/charts/chart";
        internal const string CHARTS_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.drawingml.chart+xml";
        internal const string HEADER = "/header";
        internal const string HEADER_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.wordprocessingml.header+xml";
        internal const string FOOTER = "/footer";
        internal const string FOOTER_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.wordprocessingml.footer+xml";
        /// <summary>
        /// The four diagram fragments share one folder and differ only in the file stem. Each has
        /// its own drawingml content type.
        /// </summary>
        internal const string QUICK_STYLE = "/diagrams/quickStyle";
        internal const string QUICK_STYLE_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.drawingml.diagramStyle+xml";
        internal const string COLORS = "/diagrams/colors";
        internal const string COLORS_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.drawingml.diagramColors+xml";
        internal const string DATA = "/diagrams/data";
        internal const string DATA_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.drawingml.diagramData+xml";
        internal const string LAYOUT = "/diagrams/layout";
        internal const string LAYOUT_ATTTRIBUTE = "application/vnd.openxmlformats-officedocument.drawingml.diagramLayout+xml";
        /// <summary>
        /// Bare names, so a Contains test matches them in any folder.
        /// </summary>
        internal const string PEOPLE = "people.xml";
        internal const string PEOPLE_ATTRIBUTES = "application/vnd.openxmlformats-officedocument.wordprocessingml.people+xml";
        internal const string COMMENTS = "comments.xml";
        internal const string COMMENTS_XML_ATTRIBUTES = "application/vnd.openxmlformats-officedocument.wordprocessingml.comments+xml";
        internal const string COMMENTS_IDS = "commentsIds.xml";
        internal const string COMMENTS_IDS_ATTRIBUTES = "application/vnd.ms-word.commentsIds+xml";
        internal const string COMMENTS_EXTENDED = "commentsExtended.xml";
        internal const string COMMENTS_EXTENDED_ATTRIBUTES = "application/vnd.ms-word.commentsExtended+xml";
        /// <summary>
        /// /charts/colors and /charts/style do not contain /charts/chart, so CHARTS does not
        /// capture colour or style parts that sit beside the charts.
        /// </summary>
        internal const string CHART_COLORS = "/charts/colors";
        internal const string CHART_COLORS_ATTRIBUTES = "application/vnd.ms-office.chartcolorstyle+xml";
        internal const string CHART_STYLE = "/charts/style";
        internal const string CHART_STYLE_ATTRIBUTES = "application/vnd.ms-office.chartstyle+xml";
        /// <summary>
        /// Same string as DRAWINGS_XML. Here it is paired with the chartshapes type; there, with
        /// the drawing type.
        /// </summary>
        internal const string CHART_DRAWING = "/drawings/drawing";
        internal const string CHART_DRAWING_ATTRIBUTES = "application/vnd.openxmlformats-officedocument.drawingml.chartshapes+xml";
        #endregion

        #region Excel part names
        /// <summary>
        /// Content type of xl/workbook.xml in an .xlsx. As with Word, macro-enabled and template
        /// workbooks use other main-part types.
        /// </summary>
        internal const string WORKBOOK_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml";
        /// <summary>
        /// Matches /xl/worksheets/sheet1.xml, sheet12.xml and the like.
        /// </summary>
        internal const string SHEETS_XML = "/worksheets/sheet";
        internal const string SHEET_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml";
        internal const string XLS_STYLES_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml";
        internal const string SHARED_STRINGS_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml";
        /// <summary>
        /// Neither pivotCacheRecords nor pivotCacheDefinition contains the other, so the two pivot
        /// cache kinds stay apart under one folder.
        /// </summary>
        internal const string PIVOT_TABLE_XML = "/pivotTables/pivotTable";
        internal const string PIVOT_TABLE_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotTable+xml";
        internal const string PIVOT_CACHE_DEF_XML = "/pivotCache/pivotCacheDefinition";
        internal const string PIVOT_CACHE_DEF_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotCacheDefinition+xml";
        internal const string PIVOT_CACHE_RECORDS_XML = "/pivotCache/pivotCacheRecords";
        internal const string PIVOT_CACHE_RECORDS_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotCacheRecords+xml";
        internal const string TABLE_XML = "/tables/table";
        internal const string TABLE_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.spreadsheetml.table+xml";
        internal const string DRAWINGS_XML = "/drawings/drawing";
        internal const string DRAWINGS_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.drawing+xml";
        /// <summary>
        /// Excel's diagram and chart names are aliases of the Word ones. DrawingML parts carry the
        /// same names and types in both formats.
        /// </summary>
        internal const string DIAGRAMS_LAYOUT_XML = LAYOUT;
        internal const string DIAGRAMS_LAYOUT_ATTRIBUTE = LAYOUT_ATTTRIBUTE;
        internal const string DIAGRAMS_QUICKSTYLE_XML = QUICK_STYLE;
        internal const string DIAGRAMS_QUICKSTYLE_ATTRIBUTE = QUICK_STYLE_ATTRIBUTE;
        internal const string DIAGRAMS_DATA_XML = DATA;
        internal const string DIAGRAMS_DATA_ATTRIBUTE = DATA_ATTRIBUTE;
        internal const string DIAGRAMS_COLORS_XML = COLORS;
        internal const string DIAGRAMS_COLORS_ATTRIBUTE = COLORS_ATTRIBUTE;
        /// <summary>
        /// Diagram drawing fragment. No content type constant is paired with it here.
        /// </summary>
        internal const string DIAGRAM_DRAWING_XML = "/diagrams/drawing";
        internal const string XLS_CHARTS_XML = CHARTS;
        internal const string XLS_CHARTS_ATTRIBUTE = CHARTS_ATTRIBUTE;
        internal const string CHART_STYLE_XML = CHART_STYLE;
        internal const string CHART_COLORS_XML = CHART_COLORS;
        /// <summary>
        /// calcChain.xml and connections.xml are single parts, so bare names are enough.
        /// </summary>
        internal const string CALC_CHAIN_XML = "calcChain.xml";
        internal const string CALC_CHAIN_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.spreadsheetml.calcChain+xml";
        internal const string QUERY_TABLE_XML = "/queryTables/queryTable";
        internal const string QUERY_TABLE_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.spreadsheetml.queryTable+xml";
        internal const string CONNECTION_XML = "connections.xml";
        internal const string CONNECTION_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.spreadsheetml.connections+xml";
        internal const string EXTERNAL_LINK_XML = "/externalLinks/externalLink";
        internal const string EXTERNAL_LINK_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.spreadsheetml.externalLink+xml";
        /// <summary>
        /// Matches parts such as /xl/comments1.xml. Its spreadsheetml type differs from
        /// COMMENTS_XML_ATTRIBUTES, the Word comments type.
        /// </summary>
        internal const string COMMENT_XML = "/comments";
        internal const string COMMENT_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.spreadsheetml.comments+xml";
        #endregion

        #region PowerPoint part names
        /// <summary>
        /// Full part path with a leading slash, the form an Override PartName takes.
        /// </summary>
        internal const string PPT_PRESENTATION_XML = "/ppt/presentation.xml";
        internal const string PPT_PRESENTATION_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.presentationml.presentation.main+xml";
        /// <summary>
        /// presProps, tableStyles and viewProps are single parts under ppt, matched by bare name.
        /// </summary>
        internal const string PPT_PRESPROPS_XML = "presProps.xml";
        internal const string PPT_PRESPROPS_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.presentationml.presProps+xml";
        internal const string PPT_TABLESTYLES_XML = "tableStyles.xml";
        internal const string PPT_TABLESTYLES_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.presentationml.tableStyles+xml";
        internal const string PPT_VIEWPROPS_XML = "viewProps.xml";
        internal const string PPT_VIEWPROPS_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.presentationml.viewProps+xml";
        /// <summary>
        /// /slides/slide does not occur in /slideLayouts/slideLayout or /slideMasters/slideMaster,
        /// so slides are not confused with layouts or masters.
        /// </summary>
        internal const string PPT_SLIDELAYOUT_XML = "/slideLayouts/slideLayout";
        internal const string PPT_SLIDELAYOUT_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.presentationml.slideLayout+xml";
        internal const string PPT_SLIDEMASTER_XML = "/slideMasters/slideMaster";
        internal const string PPT_SLIDEMASTER_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.presentationml.slideMaster+xml";
        internal const string PPT_SLIDE_XML = "/slides/slide";
        internal const string PPT_SLIDE_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.presentationml.slide+xml";
        /// <summary>
        /// Aliases of THEME1_XML and THEME1_ATTRIBUTE.
        /// </summary>
        internal const string PPT_THEME_XML = THEME1_XML;
        internal const string PPT_THEME_ATTRIBUTE = THEME1_ATTRIBUTE;
        internal const string PPT_NOTES_MASTER_XML = "/notesMasters/notesMaster";
        internal const string PPT_NOTES_MASTER_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.presentationml.notesMaster+xml";
        #endregion

        #region Default content types by extension
        /// <summary>
        /// An image type is this prefix plus a subtype, e.g. image/png. The x- form marks an
        /// unregistered subtype, e.g. image/x-emf.
        /// </summary>
        internal const string IMAGE_QUALIFIER = "image/";
        internal const string X_IMAGE_QUALIFIER = "image/x-";
        /// <summary>
        /// These have no +xml suffix, because they name binary or whole-file content rather than
        /// XML parts.
        /// </summary>
        internal const string ACTIVEX_ATTRIBUTE = "application/vnd.ms-office.activeX";
        internal const string BIN_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.oleObject";
        internal const string PRINTER_SETTINGS_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.spreadsheetml.printerSettings";
        internal const string VML_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.vmlDrawing";
        /// <summary>
        /// Types of whole Office files, for complete documents carried inside a package, for
        /// instance under embeddings. XLSX_EXTENSION also holds a content type.
        /// </summary>
        internal const string XLSX_EXTENSION = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
        internal const string XLSM_ATTRIBUTE = "application/vnd.ms-excel.sheet.macroEnabled.12";
        internal const string XLSB_ATTRIBUTE = "application/vnd.ms-excel.sheet.binary.macroEnabled.12";
        /// <summary>
        /// XLS_ATTRIBUTE, PPT_ATTRIBUTE and DOC_ATTRIBUTE are the types of the older binary
        /// formats.
        /// </summary>
        internal const string XLS_ATTRIBUTE = "application/vnd.ms-excel";
        internal const string PPTX_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.presentationml.presentation";
        internal const string PPTM_ATTRIBUTE = "application/vnd.ms-powerpoint.presentation.macroEnabled.12";
        internal const string PPT_ATTRIBUTE = "application/vnd.ms-powerpoint";
        internal const string SLDX_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.presentationml.slide";
        internal const string SLDM_ATTRIBUTE = "application/vnd.ms-powerpoint.slide.macroEnabled.12";
        internal const string DOCX_ATTRIBUTE = "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
        internal const string DOCM_ATTRIBUTE = "application/vnd.ms-word.document.macroEnabled.12";
        internal const string DOC_ATTRIBUTE = "application/msword";
        #endregion
    }
}
