namespace MelsaRia.IRDPrint
{
    /// <summary>
    /// Canadian IRDs: the IRD sheets with the bilingual cheque legend and the Canadian transit.
    /// </summary>
    public class x9CRD : x9IRD
    {
        public x9CRD(string file) : base(file)
        {
        }

        protected override string Legend
        {
            get
            {
                return "This is a LEGAL COPY of your cheque. You can use it the same way you would use the original cheque. / "
                    + "Ceci est une COPIE LÉGALE de votre chèque. Vous pouvez l'utiliser de la même façon que le chèque original.";
            }
        }

        /// <summary>
        /// A routing number 0YYYXXXXX (institution YYY, branch XXXXX) as the transit AXXXXXDYYYA.
        /// </summary>
        public override string Transit(string routing)
        {
            return "A" + routing.Substring(4, 5) + "D" + routing.Substring(1, 3) + "A";
        }
    }
}
