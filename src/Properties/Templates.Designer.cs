namespace FTM.Data.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Templates {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Templates() {
        }
        
        /// <summary>
        ///Returns the cached ResourceManager instance used by this class.
        ///</summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FTM.Data.Properties.Templates", typeof(Templates).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///  Overrides the current thread's CurrentUICulture property for all
        ///  resource lookups using this strongly typed resource class.
        ///</summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string BCHNG {
            get {
                return ResourceManager.GetString("BCHNG", resourceCulture);
            }
        }

        internal static string BCMPT {
            get {
                return ResourceManager.GetString("BCMPT", resourceCulture);
            }
        }

        internal static string BCN {
            get {
                return ResourceManager.GetString("BCN", resourceCulture);
            }
        }

        internal static string BFED {
            get {
                return ResourceManager.GetString("BFED", resourceCulture);
            }
        }

        internal static string BFR {
            get {
                return ResourceManager.GetString("BFR", resourceCulture);
            }
        }

        internal static string BM {
            get {
                return ResourceManager.GetString("BM", resourceCulture);
            }
        }

        internal static string BMCT {
            get {
                return ResourceManager.GetString("BMCT", resourceCulture);
            }
        }

        internal static string BME {
            get {
                return ResourceManager.GetString("BME", resourceCulture);
            }
        }

        internal static string BMNTC {
            get {
                return ResourceManager.GetString("BMNTC", resourceCulture);
            }
        }

        internal static string BMT {
            get {
                return ResourceManager.GetString("BMT", resourceCulture);
            }
        }

        internal static string BRA {
            get {
                return ResourceManager.GetString("BRA", resourceCulture);
            }
        }

        internal static string BRAON {
            get {
                return ResourceManager.GetString("BRAON", resourceCulture);
            }
        }

        internal static string BRED {
            get {
                return ResourceManager.GetString("BRED", resourceCulture);
            }
        }

        internal static string BRW {
            get {
                return ResourceManager.GetString("BRW", resourceCulture);
            }
        }

        internal static string BSA {
            get {
                return ResourceManager.GetString("BSA", resourceCulture);
            }
        }

        internal static string BSC {
            get {
                return ResourceManager.GetString("BSC", resourceCulture);
            }
        }

        internal static string BTRN {
            get {
                return ResourceManager.GetString("BTRN", resourceCulture);
            }
        }

        internal static string BWM {
            get {
                return ResourceManager.GetString("BWM", resourceCulture);
            }
        }

        internal static string CLA {
            get {
                return ResourceManager.GetString("CLA", resourceCulture);
            }
        }

        internal static string CLAS {
            get {
                return ResourceManager.GetString("CLAS", resourceCulture);
            }
        }

        internal static string CLC {
            get {
                return ResourceManager.GetString("CLC", resourceCulture);
            }
        }

        internal static string CLCF {
            get {
                return ResourceManager.GetString("CLCF", resourceCulture);
            }
        }

        internal static string CLCN {
            get {
                return ResourceManager.GetString("CLCN", resourceCulture);
            }
        }

        internal static string CLD {
            get {
                return ResourceManager.GetString("CLD", resourceCulture);
            }
        }

        internal static string CLDA {
            get {
                return ResourceManager.GetString("CLDA", resourceCulture);
            }
        }

        internal static string CLDAD {
            get {
                return ResourceManager.GetString("CLDAD", resourceCulture);
            }
        }

        internal static string CLDAL {
            get {
                return ResourceManager.GetString("CLDAL", resourceCulture);
            }
        }

        internal static string CLDD {
            get {
                return ResourceManager.GetString("CLDD", resourceCulture);
            }
        }

        internal static string CLDFA {
            get {
                return ResourceManager.GetString("CLDFA", resourceCulture);
            }
        }

        internal static string CLDMAD {
            get {
                return ResourceManager.GetString("CLDMAD", resourceCulture);
            }
        }

        internal static string CLE {
            get {
                return ResourceManager.GetString("CLE", resourceCulture);
            }
        }

        internal static string CLEA {
            get {
                return ResourceManager.GetString("CLEA", resourceCulture);
            }
        }

        internal static string CLEAA {
            get {
                return ResourceManager.GetString("CLEAA", resourceCulture);
            }
        }

        internal static string CLED {
            get {
                return ResourceManager.GetString("CLED", resourceCulture);
            }
        }

        internal static string CLEF {
            get {
                return ResourceManager.GetString("CLEF", resourceCulture);
            }
        }

        internal static string CLEFA {
            get {
                return ResourceManager.GetString("CLEFA", resourceCulture);
            }
        }

        internal static string CLEMF {
            get {
                return ResourceManager.GetString("CLEMF", resourceCulture);
            }
        }

        internal static string CLFIA {
            get {
                return ResourceManager.GetString("CLFIA", resourceCulture);
            }
        }

        internal static string CLFIR {
            get {
                return ResourceManager.GetString("CLFIR", resourceCulture);
            }
        }

        internal static string CLMF {
            get {
                return ResourceManager.GetString("CLMF", resourceCulture);
            }
        }

        internal static string CLRF {
            get {
                return ResourceManager.GetString("CLRF", resourceCulture);
            }
        }

        internal static string CLS {
            get {
                return ResourceManager.GetString("CLS", resourceCulture);
            }
        }

        internal static string CLSA {
            get {
                return ResourceManager.GetString("CLSA", resourceCulture);
            }
        }

        internal static string CLSAD {
            get {
                return ResourceManager.GetString("CLSAD", resourceCulture);
            }
        }

        internal static string CLSD {
            get {
                return ResourceManager.GetString("CLSD", resourceCulture);
            }
        }

        internal static string CLSF {
            get {
                return ResourceManager.GetString("CLSF", resourceCulture);
            }
        }

        internal static string CLSM {
            get {
                return ResourceManager.GetString("CLSM", resourceCulture);
            }
        }

        internal static string CLSMA {
            get {
                return ResourceManager.GetString("CLSMA", resourceCulture);
            }
        }

        internal static string CLSMAD {
            get {
                return ResourceManager.GetString("CLSMAD", resourceCulture);
            }
        }

        internal static string CRC {
            get {
                return ResourceManager.GetString("CRC", resourceCulture);
            }
        }

        internal static string CRCC {
            get {
                return ResourceManager.GetString("CRCC", resourceCulture);
            }
        }

        internal static string CRCM {
            get {
                return ResourceManager.GetString("CRCM", resourceCulture);
            }
        }

        internal static string CRCP {
            get {
                return ResourceManager.GetString("CRCP", resourceCulture);
            }
        }

        internal static string CRCS {
            get {
                return ResourceManager.GetString("CRCS", resourceCulture);
            }
        }

        internal static string CRD {
            get {
                return ResourceManager.GetString("CRD", resourceCulture);
            }
        }

        internal static string CRSPF {
            get {
                return ResourceManager.GetString("CRSPF", resourceCulture);
            }
        }

        internal static string CRSPM {
            get {
                return ResourceManager.GetString("CRSPM", resourceCulture);
            }
        }

        internal static string CRSPP {
            get {
                return ResourceManager.GetString("CRSPP", resourceCulture);
            }
        }

        internal static string CRSRN {
            get {
                return ResourceManager.GetString("CRSRN", resourceCulture);
            }
        }

        internal static string CRT {
            get {
                return ResourceManager.GetString("CRT", resourceCulture);
            }
        }

        internal static string CRTU {
            get {
                return ResourceManager.GetString("CRTU", resourceCulture);
            }
        }

        internal static string FADC {
            get {
                return ResourceManager.GetString("FADC", resourceCulture);
            }
        }

        internal static string FAFS {
            get {
                return ResourceManager.GetString("FAFS", resourceCulture);
            }
        }

        internal static string FC {
            get {
                return ResourceManager.GetString("FC", resourceCulture);
            }
        }

        internal static string FD {
            get {
                return ResourceManager.GetString("FD", resourceCulture);
            }
        }

        internal static string FDC {
            get {
                return ResourceManager.GetString("FDC", resourceCulture);
            }
        }

        internal static string FDCM {
            get {
                return ResourceManager.GetString("FDCM", resourceCulture);
            }
        }

        internal static string FDD {
            get {
                return ResourceManager.GetString("FDD", resourceCulture);
            }
        }

        internal static string FDFS {
            get {
                return ResourceManager.GetString("FDFS", resourceCulture);
            }
        }

        internal static string FDMD {
            get {
                return ResourceManager.GetString("FDMD", resourceCulture);
            }
        }

        internal static string FDP {
            get {
                return ResourceManager.GetString("FDP", resourceCulture);
            }
        }

        internal static string FDT {
            get {
                return ResourceManager.GetString("FDT", resourceCulture);
            }
        }

        internal static string FE {
            get {
                return ResourceManager.GetString("FE", resourceCulture);
            }
        }

        internal static string FED {
            get {
                return ResourceManager.GetString("FED", resourceCulture);
            }
        }

        internal static string FEP {
            get {
                return ResourceManager.GetString("FEP", resourceCulture);
            }
        }

        internal static string FEPF {
            get {
                return ResourceManager.GetString("FEPF", resourceCulture);
            }
        }

        internal static string FEPT {
            get {
                return ResourceManager.GetString("FEPT", resourceCulture);
            }
        }

        internal static string FET {
            get {
                return ResourceManager.GetString("FET", resourceCulture);
            }
        }

        internal static string FM {
            get {
                return ResourceManager.GetString("FM", resourceCulture);
            }
        }

        internal static string FMPD {
            get {
                return ResourceManager.GetString("FMPD", resourceCulture);
            }
        }

        internal static string FMPDM {
            get {
                return ResourceManager.GetString("FMPDM", resourceCulture);
            }
        }

        internal static string FNCFT {
            get {
                return ResourceManager.GetString("FNCFT", resourceCulture);
            }
        }

        internal static string FNCT {
            get {
                return ResourceManager.GetString("FNCT", resourceCulture);
            }
        }

        internal static string FSCFT {
            get {
                return ResourceManager.GetString("FSCFT", resourceCulture);
            }
        }

        internal static string FSCT {
            get {
                return ResourceManager.GetString("FSCT", resourceCulture);
            }
        }

        internal static string FT {
            get {
                return ResourceManager.GetString("FT", resourceCulture);
            }
        }

        internal static string FTC {
            get {
                return ResourceManager.GetString("FTC", resourceCulture);
            }
        }

        internal static string FTD {
            get {
                return ResourceManager.GetString("FTD", resourceCulture);
            }
        }

        internal static string FTE {
            get {
                return ResourceManager.GetString("FTE", resourceCulture);
            }
        }

        internal static string FTM {
            get {
                return ResourceManager.GetString("FTM", resourceCulture);
            }
        }

        internal static string FTMC {
            get {
                return ResourceManager.GetString("FTMC", resourceCulture);
            }
        }

        internal static string FTMS {
            get {
                return ResourceManager.GetString("FTMS", resourceCulture);
            }
        }

        internal static string GT {
            get {
                return ResourceManager.GetString("GT", resourceCulture);
            }
        }

        internal static string GTC {
            get {
                return ResourceManager.GetString("GTC", resourceCulture);
            }
        }

        internal static string GTCC {
            get {
                return ResourceManager.GetString("GTCC", resourceCulture);
            }
        }

        internal static string GTD {
            get {
                return ResourceManager.GetString("GTD", resourceCulture);
            }
        }

        internal static string GTDC {
            get {
                return ResourceManager.GetString("GTDC", resourceCulture);
            }
        }

        internal static string GTE {
            get {
                return ResourceManager.GetString("GTE", resourceCulture);
            }
        }

        internal static string GTEE {
            get {
                return ResourceManager.GetString("GTEE", resourceCulture);
            }
        }

        internal static string GTEI {
            get {
                return ResourceManager.GetString("GTEI", resourceCulture);
            }
        }

        internal static string GTM {
            get {
                return ResourceManager.GetString("GTM", resourceCulture);
            }
        }

        internal static string GTRO {
            get {
                return ResourceManager.GetString("GTRO", resourceCulture);
            }
        }

        internal static string GTUM {
            get {
                return ResourceManager.GetString("GTUM", resourceCulture);
            }
        }

        internal static string MF {
            get {
                return ResourceManager.GetString("MF", resourceCulture);
            }
        }

        internal static string MFAC {
            get {
                return ResourceManager.GetString("MFAC", resourceCulture);
            }
        }

        internal static string MFAWAP {
            get {
                return ResourceManager.GetString("MFAWAP", resourceCulture);
            }
        }

        internal static string MFAWRP {
            get {
                return ResourceManager.GetString("MFAWRP", resourceCulture);
            }
        }

        internal static string MFC {
            get {
                return ResourceManager.GetString("MFC", resourceCulture);
            }
        }

        internal static string MFD {
            get {
                return ResourceManager.GetString("MFD", resourceCulture);
            }
        }

        internal static string MFDC {
            get {
                return ResourceManager.GetString("MFDC", resourceCulture);
            }
        }

        internal static string MFEA {
            get {
                return ResourceManager.GetString("MFEA", resourceCulture);
            }
        }

        internal static string MFEAO {
            get {
                return ResourceManager.GetString("MFEAO", resourceCulture);
            }
        }

        internal static string MFEC {
            get {
                return ResourceManager.GetString("MFEC", resourceCulture);
            }
        }

        internal static string MFED {
            get {
                return ResourceManager.GetString("MFED", resourceCulture);
            }
        }

        internal static string MFEDS {
            get {
                return ResourceManager.GetString("MFEDS", resourceCulture);
            }
        }

        internal static string MFEN {
            get {
                return ResourceManager.GetString("MFEN", resourceCulture);
            }
        }

        internal static string MFEPT0 {
            get {
                return ResourceManager.GetString("MFEPT0", resourceCulture);
            }
        }

        internal static string MFEPT1 {
            get {
                return ResourceManager.GetString("MFEPT1", resourceCulture);
            }
        }

        internal static string MFFR {
            get {
                return ResourceManager.GetString("MFFR", resourceCulture);
            }
        }

        internal static string MFL {
            get {
                return ResourceManager.GetString("MFL", resourceCulture);
            }
        }

        internal static string MFM {
            get {
                return ResourceManager.GetString("MFM", resourceCulture);
            }
        }

        internal static string MFMC {
            get {
                return ResourceManager.GetString("MFMC", resourceCulture);
            }
        }

        internal static string MFR {
            get {
                return ResourceManager.GetString("MFR", resourceCulture);
            }
        }

        internal static string MFRM {
            get {
                return ResourceManager.GetString("MFRM", resourceCulture);
            }
        }

        internal static string MFU {
            get {
                return ResourceManager.GetString("MFU", resourceCulture);
            }
        }

        internal static string MLC {
            get {
                return ResourceManager.GetString("MLC", resourceCulture);
            }
        }

        internal static string MLD {
            get {
                return ResourceManager.GetString("MLD", resourceCulture);
            }
        }

        internal static string MSC {
            get {
                return ResourceManager.GetString("MSC", resourceCulture);
            }
        }

        internal static string MSD {
            get {
                return ResourceManager.GetString("MSD", resourceCulture);
            }
        }

        internal static string MSE {
            get {
                return ResourceManager.GetString("MSE", resourceCulture);
            }
        }

        internal static string MSEA {
            get {
                return ResourceManager.GetString("MSEA", resourceCulture);
            }
        }

        internal static string MSEC {
            get {
                return ResourceManager.GetString("MSEC", resourceCulture);
            }
        }

        internal static string MSECN {
            get {
                return ResourceManager.GetString("MSECN", resourceCulture);
            }
        }

        internal static string MSEPD {
            get {
                return ResourceManager.GetString("MSEPD", resourceCulture);
            }
        }

        internal static string MSEPL {
            get {
                return ResourceManager.GetString("MSEPL", resourceCulture);
            }
        }

        internal static string MSEPN {
            get {
                return ResourceManager.GetString("MSEPN", resourceCulture);
            }
        }

        internal static string MSER {
            get {
                return ResourceManager.GetString("MSER", resourceCulture);
            }
        }

        internal static string MSEST {
            get {
                return ResourceManager.GetString("MSEST", resourceCulture);
            }
        }

        internal static string MSET {
            get {
                return ResourceManager.GetString("MSET", resourceCulture);
            }
        }

        internal static string MSETF {
            get {
                return ResourceManager.GetString("MSETF", resourceCulture);
            }
        }

        internal static string MSM {
            get {
                return ResourceManager.GetString("MSM", resourceCulture);
            }
        }

        internal static string MSMC {
            get {
                return ResourceManager.GetString("MSMC", resourceCulture);
            }
        }

        internal static string NA {
            get {
                return ResourceManager.GetString("NA", resourceCulture);
            }
        }

        internal static string NAF {
            get {
                return ResourceManager.GetString("NAF", resourceCulture);
            }
        }

        internal static string NAR {
            get {
                return ResourceManager.GetString("NAR", resourceCulture);
            }
        }

        internal static string NC {
            get {
                return ResourceManager.GetString("NC", resourceCulture);
            }
        }

        internal static string NCF {
            get {
                return ResourceManager.GetString("NCF", resourceCulture);
            }
        }

        internal static string ND {
            get {
                return ResourceManager.GetString("ND", resourceCulture);
            }
        }

        internal static string NDF {
            get {
                return ResourceManager.GetString("NDF", resourceCulture);
            }
        }

        internal static string NDR {
            get {
                return ResourceManager.GetString("NDR", resourceCulture);
            }
        }

        internal static string NE {
            get {
                return ResourceManager.GetString("NE", resourceCulture);
            }
        }

        internal static string NEF {
            get {
                return ResourceManager.GetString("NEF", resourceCulture);
            }
        }

        internal static string NEFT {
            get {
                return ResourceManager.GetString("NEFT", resourceCulture);
            }
        }

        internal static string NEPT0 {
            get {
                return ResourceManager.GetString("NEPT0", resourceCulture);
            }
        }

        internal static string NEPT1 {
            get {
                return ResourceManager.GetString("NEPT1", resourceCulture);
            }
        }

        internal static string NER {
            get {
                return ResourceManager.GetString("NER", resourceCulture);
            }
        }

        internal static string NES {
            get {
                return ResourceManager.GetString("NES", resourceCulture);
            }
        }

        internal static string NT {
            get {
                return ResourceManager.GetString("NT", resourceCulture);
            }
        }

        internal static string PA {
            get {
                return ResourceManager.GetString("PA", resourceCulture);
            }
        }

        internal static string PC {
            get {
                return ResourceManager.GetString("PC", resourceCulture);
            }
        }

        internal static string PCFS {
            get {
                return ResourceManager.GetString("PCFS", resourceCulture);
            }
        }

        internal static string PCPP {
            get {
                return ResourceManager.GetString("PCPP", resourceCulture);
            }
        }

        internal static string PD {
            get {
                return ResourceManager.GetString("PD", resourceCulture);
            }
        }

        internal static string PDM {
            get {
                return ResourceManager.GetString("PDM", resourceCulture);
            }
        }

        internal static string PDN {
            get {
                return ResourceManager.GetString("PDN", resourceCulture);
            }
        }

        internal static string PEN {
            get {
                return ResourceManager.GetString("PEN", resourceCulture);
            }
        }

        internal static string PEPP {
            get {
                return ResourceManager.GetString("PEPP", resourceCulture);
            }
        }

        internal static string PL {
            get {
                return ResourceManager.GetString("PL", resourceCulture);
            }
        }

        internal static string PLCL {
            get {
                return ResourceManager.GetString("PLCL", resourceCulture);
            }
        }

        internal static string PLCSN {
            get {
                return ResourceManager.GetString("PLCSN", resourceCulture);
            }
        }

        internal static string PLD {
            get {
                return ResourceManager.GetString("PLD", resourceCulture);
            }
        }

        internal static string PLDL {
            get {
                return ResourceManager.GetString("PLDL", resourceCulture);
            }
        }

        internal static string PLDSN {
            get {
                return ResourceManager.GetString("PLDSN", resourceCulture);
            }
        }

        internal static string PLE {
            get {
                return ResourceManager.GetString("PLE", resourceCulture);
            }
        }

        internal static string PLEL {
            get {
                return ResourceManager.GetString("PLEL", resourceCulture);
            }
        }

        internal static string PLESN {
            get {
                return ResourceManager.GetString("PLESN", resourceCulture);
            }
        }

        internal static string PLR {
            get {
                return ResourceManager.GetString("PLR", resourceCulture);
            }
        }

        internal static string PLRN {
            get {
                return ResourceManager.GetString("PLRN", resourceCulture);
            }
        }

        internal static string PLRNC {
            get {
                return ResourceManager.GetString("PLRNC", resourceCulture);
            }
        }

        internal static string PM {
            get {
                return ResourceManager.GetString("PM", resourceCulture);
            }
        }

        internal static string PPL {
            get {
                return ResourceManager.GetString("PPL", resourceCulture);
            }
        }

        internal static string PRPP {
            get {
                return ResourceManager.GetString("PRPP", resourceCulture);
            }
        }

        internal static string PSH {
            get {
                return ResourceManager.GetString("PSH", resourceCulture);
            }
        }

        internal static string PSPP {
            get {
                return ResourceManager.GetString("PSPP", resourceCulture);
            }
        }

        internal static string PSPS {
            get {
                return ResourceManager.GetString("PSPS", resourceCulture);
            }
        }

        internal static string PSPSN {
            get {
                return ResourceManager.GetString("PSPSN", resourceCulture);
            }
        }

        internal static string RAP {
            get {
                return ResourceManager.GetString("RAP", resourceCulture);
            }
        }

        internal static string RAS {
            get {
                return ResourceManager.GetString("RAS", resourceCulture);
            }
        }

        internal static string RAT {
            get {
                return ResourceManager.GetString("RAT", resourceCulture);
            }
        }

        internal static string RC {
            get {
                return ResourceManager.GetString("RC", resourceCulture);
            }
        }

        internal static string RCM {
            get {
                return ResourceManager.GetString("RCM", resourceCulture);
            }
        }

        internal static string RDT {
            get {
                return ResourceManager.GetString("RDT", resourceCulture);
            }
        }

        internal static string RDTP {
            get {
                return ResourceManager.GetString("RDTP", resourceCulture);
            }
        }

        internal static string RH {
            get {
                return ResourceManager.GetString("RH", resourceCulture);
            }
        }

        internal static string RHD {
            get {
                return ResourceManager.GetString("RHD", resourceCulture);
            }
        }

        internal static string RHDC {
            get {
                return ResourceManager.GetString("RHDC", resourceCulture);
            }
        }

        internal static string RHMD {
            get {
                return ResourceManager.GetString("RHMD", resourceCulture);
            }
        }

        internal static string RHR {
            get {
                return ResourceManager.GetString("RHR", resourceCulture);
            }
        }

        internal static string RHRC {
            get {
                return ResourceManager.GetString("RHRC", resourceCulture);
            }
        }

        internal static string RM {
            get {
                return ResourceManager.GetString("RM", resourceCulture);
            }
        }

        internal static string RMS {
            get {
                return ResourceManager.GetString("RMS", resourceCulture);
            }
        }

        internal static string RPC {
            get {
                return ResourceManager.GetString("RPC", resourceCulture);
            }
        }

        internal static string RPCN {
            get {
                return ResourceManager.GetString("RPCN", resourceCulture);
            }
        }

        internal static string RPD {
            get {
                return ResourceManager.GetString("RPD", resourceCulture);
            }
        }

        internal static string RPE {
            get {
                return ResourceManager.GetString("RPE", resourceCulture);
            }
        }

        internal static string RPEA {
            get {
                return ResourceManager.GetString("RPEA", resourceCulture);
            }
        }

        internal static string RPEEA {
            get {
                return ResourceManager.GetString("RPEEA", resourceCulture);
            }
        }

        internal static string RPEN {
            get {
                return ResourceManager.GetString("RPEN", resourceCulture);
            }
        }

        internal static string RPEPN {
            get {
                return ResourceManager.GetString("RPEPN", resourceCulture);
            }
        }

        internal static string RPM {
            get {
                return ResourceManager.GetString("RPM", resourceCulture);
            }
        }

        internal static string RPMC {
            get {
                return ResourceManager.GetString("RPMC", resourceCulture);
            }
        }

        internal static string RPR {
            get {
                return ResourceManager.GetString("RPR", resourceCulture);
            }
        }

        internal static string RSP {
            get {
                return ResourceManager.GetString("RSP", resourceCulture);
            }
        }

        internal static string RSRN {
            get {
                return ResourceManager.GetString("RSRN", resourceCulture);
            }
        }

        internal static string RSRS {
            get {
                return ResourceManager.GetString("RSRS", resourceCulture);
            }
        }

        internal static string RSSO {
            get {
                return ResourceManager.GetString("RSSO", resourceCulture);
            }
        }

        internal static string RSUP {
            get {
                return ResourceManager.GetString("RSUP", resourceCulture);
            }
        }

        internal static string RT {
            get {
                return ResourceManager.GetString("RT", resourceCulture);
            }
        }

        internal static string RTU {
            get {
                return ResourceManager.GetString("RTU", resourceCulture);
            }
        }

        internal static string RUS {
            get {
                return ResourceManager.GetString("RUS", resourceCulture);
            }
        }

        internal static string SC {
            get {
                return ResourceManager.GetString("SC", resourceCulture);
            }
        }

        internal static string SCC {
            get {
                return ResourceManager.GetString("SCC", resourceCulture);
            }
        }

        internal static string SCD {
            get {
                return ResourceManager.GetString("SCD", resourceCulture);
            }
        }

        internal static string SCDM {
            get {
                return ResourceManager.GetString("SCDM", resourceCulture);
            }
        }

        internal static string SCE {
            get {
                return ResourceManager.GetString("SCE", resourceCulture);
            }
        }

        internal static string SCEC {
            get {
                return ResourceManager.GetString("SCEC", resourceCulture);
            }
        }

        internal static string SCED {
            get {
                return ResourceManager.GetString("SCED", resourceCulture);
            }
        }

        internal static string SCEMS {
            get {
                return ResourceManager.GetString("SCEMS", resourceCulture);
            }
        }

        internal static string SCERN {
            get {
                return ResourceManager.GetString("SCERN", resourceCulture);
            }
        }

        internal static string SCLM {
            get {
                return ResourceManager.GetString("SCLM", resourceCulture);
            }
        }

        internal static string SCM {
            get {
                return ResourceManager.GetString("SCM", resourceCulture);
            }
        }

        internal static string SCMC {
            get {
                return ResourceManager.GetString("SCMC", resourceCulture);
            }
        }

        internal static string SCMCM {
            get {
                return ResourceManager.GetString("SCMCM", resourceCulture);
            }
        }

        internal static string SCMN {
            get {
                return ResourceManager.GetString("SCMN", resourceCulture);
            }
        }

        internal static string SCR {
            get {
                return ResourceManager.GetString("SCR", resourceCulture);
            }
        }

        internal static string SCRS {
            get {
                return ResourceManager.GetString("SCRS", resourceCulture);
            }
        }

        internal static string SCT {
            get {
                return ResourceManager.GetString("SCT", resourceCulture);
            }
        }

        internal static string SCURN {
            get {
                return ResourceManager.GetString("SCURN", resourceCulture);
            }
        }

        internal static string SLC {
            get {
                return ResourceManager.GetString("SLC", resourceCulture);
            }
        }

        internal static string SLCF {
            get {
                return ResourceManager.GetString("SLCF", resourceCulture);
            }
        }

        internal static string SLCFM {
            get {
                return ResourceManager.GetString("SLCFM", resourceCulture);
            }
        }

        internal static string SLCM {
            get {
                return ResourceManager.GetString("SLCM", resourceCulture);
            }
        }

        internal static string SLD {
            get {
                return ResourceManager.GetString("SLD", resourceCulture);
            }
        }

        internal static string SLDF {
            get {
                return ResourceManager.GetString("SLDF", resourceCulture);
            }
        }

        internal static string SLEC {
            get {
                return ResourceManager.GetString("SLEC", resourceCulture);
            }
        }

        internal static string SLERC {
            get {
                return ResourceManager.GetString("SLERC", resourceCulture);
            }
        }

        internal static string SLERN {
            get {
                return ResourceManager.GetString("SLERN", resourceCulture);
            }
        }

        internal static string SLEW {
            get {
                return ResourceManager.GetString("SLEW", resourceCulture);
            }
        }

        internal static string SLIC {
            get {
                return ResourceManager.GetString("SLIC", resourceCulture);
            }
        }

        internal static string SLIW {
            get {
                return ResourceManager.GetString("SLIW", resourceCulture);
            }
        }

        internal static string SO {
            get {
                return ResourceManager.GetString("SO", resourceCulture);
            }
        }

        internal static string TAC {
            get {
                return ResourceManager.GetString("TAC", resourceCulture);
            }
        }

        internal static string TAD {
            get {
                return ResourceManager.GetString("TAD", resourceCulture);
            }
        }

        internal static string TADDD {
            get {
                return ResourceManager.GetString("TADDD", resourceCulture);
            }
        }

        internal static string TADM {
            get {
                return ResourceManager.GetString("TADM", resourceCulture);
            }
        }

        internal static string TAE {
            get {
                return ResourceManager.GetString("TAE", resourceCulture);
            }
        }

        internal static string TAEC {
            get {
                return ResourceManager.GetString("TAEC", resourceCulture);
            }
        }

        internal static string TAECMPL0 {
            get {
                return ResourceManager.GetString("TAECMPL0", resourceCulture);
            }
        }

        internal static string TAECMPL1 {
            get {
                return ResourceManager.GetString("TAECMPL1", resourceCulture);
            }
        }

        internal static string TAED {
            get {
                return ResourceManager.GetString("TAED", resourceCulture);
            }
        }

        internal static string TAEDD {
            get {
                return ResourceManager.GetString("TAEDD", resourceCulture);
            }
        }

        internal static string TAEL {
            get {
                return ResourceManager.GetString("TAEL", resourceCulture);
            }
        }

        internal static string TAEP {
            get {
                return ResourceManager.GetString("TAEP", resourceCulture);
            }
        }

        internal static string TAM {
            get {
                return ResourceManager.GetString("TAM", resourceCulture);
            }
        }

        internal static string TAMC {
            get {
                return ResourceManager.GetString("TAMC", resourceCulture);
            }
        }

        internal static string TAMT {
            get {
                return ResourceManager.GetString("TAMT", resourceCulture);
            }
        }

        internal static string TATM {
            get {
                return ResourceManager.GetString("TATM", resourceCulture);
            }
        }

        internal static string TC {
            get {
                return ResourceManager.GetString("TC", resourceCulture);
            }
        }

        internal static string TD {
            get {
                return ResourceManager.GetString("TD", resourceCulture);
            }
        }

        internal static string TDC {
            get {
                return ResourceManager.GetString("TDC", resourceCulture);
            }
        }

        internal static string TDCD {
            get {
                return ResourceManager.GetString("TDCD", resourceCulture);
            }
        }

        internal static string TEC {
            get {
                return ResourceManager.GetString("TEC", resourceCulture);
            }
        }

        internal static string TECD {
            get {
                return ResourceManager.GetString("TECD", resourceCulture);
            }
        }

        internal static string TEN {
            get {
                return ResourceManager.GetString("TEN", resourceCulture);
            }
        }

        internal static string TLCB {
            get {
                return ResourceManager.GetString("TLCB", resourceCulture);
            }
        }

        internal static string TLCMC {
            get {
                return ResourceManager.GetString("TLCMC", resourceCulture);
            }
        }

        internal static string TLCTC {
            get {
                return ResourceManager.GetString("TLCTC", resourceCulture);
            }
        }

        internal static string TLDB {
            get {
                return ResourceManager.GetString("TLDB", resourceCulture);
            }
        }

        internal static string TLDMC {
            get {
                return ResourceManager.GetString("TLDMC", resourceCulture);
            }
        }

        internal static string TLDTC {
            get {
                return ResourceManager.GetString("TLDTC", resourceCulture);
            }
        }

        internal static string TNC {
            get {
                return ResourceManager.GetString("TNC", resourceCulture);
            }
        }

        internal static string TNCD {
            get {
                return ResourceManager.GetString("TNCD", resourceCulture);
            }
        }

        internal static string WLC {
            get {
                return ResourceManager.GetString("WLC", resourceCulture);
            }
        }

        internal static string WLD {
            get {
                return ResourceManager.GetString("WLD", resourceCulture);
            }
        }

        internal static string WLE {
            get {
                return ResourceManager.GetString("WLE", resourceCulture);
            }
        }

        internal static string WLET {
            get {
                return ResourceManager.GetString("WLET", resourceCulture);
            }
        }

        internal static string WLEU {
            get {
                return ResourceManager.GetString("WLEU", resourceCulture);
            }
        }
    }
}
