/*
 * Maps a public provider name to a wrapped product object through two parallel string arrays that
 * the static constructor fills. The method a finds the name's index in w, takes the internal code
 * at the same index in productCodes, and passes that code to CreateProduct, which builds the
 * matching VO subclass. The result is wrapped in a new VB, or is null when any step finds no
 * match.
 */
using System;

namespace rto220B
{
    internal class Tdc
    {
        /// <summary>
        /// Names accepted by a. Each entry pairs by index with productCodes, so both arrays must
        /// keep the same length and the same order.
        /// </summary>
        public static readonly string[] w;
        /// <summary>
        /// Internal code for the name at the same index in w. Only CreateProduct reads these codes.
        /// </summary>
        private static readonly string[] productCodes;
        /// <summary>
        /// Returns null when the name is not in w or its code has no factory branch. For example,
        /// "CloudHub" matches w[1] ignoring case, maps to "datahubh" and yields a VB wrapping a new
        /// TdB.
        /// </summary>
        public static VB a(string name)
        {
            // -1 marks no match. The loop stops at the first matching index, so a duplicate name
            // later in w could never reach its own code.
            int num = -1;
            int i = 0;
            while (i < Tdc.w.Length)
            {
                // The comparison uses the current culture, so casing rules can differ by locale.
                if (Tdc.w[i].Equals(name, StringComparison.CurrentCultureIgnoreCase))
                {
                    num = i;
                    break;
                }
                i++;
            }
            VB result;
            if (num == -1)
            {
                result = null;
            }
            else
            {
                // The index found in w selects the code, which is why the two arrays must stay
                // aligned.
                VO vO = Tdc.CreateProduct(Tdc.productCodes[num]);
                if (vO == null)
                {
                    result = null;
                }
                else
                {
                    result = new VB(vO);
                }
            }
            return result;
        }
        /// <summary>
        /// Compares the code against each known string in turn, using the current culture and
        /// ignoring case, and builds a new instance on the first match. A code with no branch
        /// returns null, and a then returns null as well.
        /// </summary>
        private static VO CreateProduct(string code)
        {
            VO result;
            if ("ado".Equals(code, StringComparison.CurrentCultureIgnoreCase))
            {
                result = new Tdq();
            }
            else
            {
                if ("datahubh".Equals(code, StringComparison.CurrentCultureIgnoreCase))
                {
                    result = new TdB();
                }
                else
                {
                    if ("odatah".Equals(code, StringComparison.CurrentCultureIgnoreCase))
                    {
                        result = new TdO();
                    }
                    else
                    {
                        if ("synch".Equals(code, StringComparison.CurrentCultureIgnoreCase))
                        {
                            result = new Tdm();
                        }
                        else
                        {
                            if ("connector".Equals(code, StringComparison.CurrentCultureIgnoreCase))
                            {
                                result = new TdU();
                            }
                            else
                            {
                                if ("xls".Equals(code, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    result = new TdV();
                                }
                                else
                                {
                                    if ("rssis".Equals(code, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        result = new Tdw();
                                    }
                                    else
                                    {
                                        if ("bt".Equals(code, StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            result = new Tde();
                                        }
                                        else
                                        {
                                            result = null;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Fills both lookup arrays so that index i of w is served by index i of productCodes. For
        /// example, "arcesb" at index 4 pairs with "connector", which CreateProduct turns into a
        /// TdU.
        /// </summary>
        static Tdc()
        {
            string[] array = new string[8];
            array[0] = "ado";
            array[1] = "cloudhub";
            array[2] = "apiserver";
            array[3] = "sync";
            array[4] = "arcesb";
            array[5] = "xls";
            array[6] = "rssis";
            array[7] = "bt";
            Tdc.w = array;
            array = new string[8];
            array[0] = "ado";
            array[1] = "datahubh";
            array[2] = "odatah";
            array[3] = "synch";
            array[4] = "connector";
            array[5] = "xls";
            array[6] = "rssis";
            array[7] = "bt";
            Tdc.productCodes = array;
        }
    }
}
