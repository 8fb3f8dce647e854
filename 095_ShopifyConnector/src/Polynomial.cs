/*
 * Does integer-coefficient polynomial arithmetic and finds roots with Newton's method.
 * Coefficients sit in an array indexed by power. degree is the highest index with a non-zero
 * coefficient, and UpdateDegree recomputes it after each construction or combination. The array
 * can be longer than degree + 1. Add, Subtract and Multiply return new objects and leave both
 * operands unchanged.
 */
namespace ShopifyConnector {
    internal class Polynomial {
        private int degree;
        private readonly int[] coefficients;
        /// <summary>
        /// power must be zero or more. For example, Polynomial(3, 2) gives coefficients [0, 0, 3]
        /// and degree 2, and any all-zero array gets degree 0.
        /// </summary>
        public Polynomial(int coefficient, int power) {
            coefficients = new int[power + 1];
            coefficients[power] = coefficient;
            UpdateDegree();
        }
        public Polynomial Add(Polynomial other) {
            return Combine(other, true);
        }
        public Polynomial Subtract(Polynomial other) {
            return Combine(other, false);
        }
        public Polynomial Multiply(Polynomial other) {
            // For example, (2x + 1)(x + 3) gives index 0 = 1*3 = 3, index 1 = 1*1 + 2*3 = 7 and
            // index 2 = 2*1 = 2, which is 2x^2 + 7x + 3.
            Polynomial product = new Polynomial(0, degree + other.degree);
            for (int i = 0; i <= degree; i++) {
                for (int j = 0; j <= other.degree; j++) {
                    product.coefficients[i + j] += coefficients[i] * other.coefficients[j];
                }
            }
            // may have mulitplied by 0 on upper indices
            product.UpdateDegree();
            return product;
        }
        /// <summary>
        /// The result is floored to two decimals and then cast, and the cast truncates toward zero.
        /// So 2.999 becomes 2.99 and then 2, while -1.5 stays -1.5 and then becomes -1.
        /// </summary>
        public int FindRootFloor(double x) {
            // newton's method
            double epsilon = 0.001;
            Polynomial derivative = Derivative();
            // This first step only sets up the loop test; x moves on each pass, and the loop stops
            // once a step is smaller than 0.001 in size.
            double step = Evaluate(x) / derivative.Evaluate(x);
            while (System.Math.Abs(step) >= epsilon) {
                step = Evaluate(x) / derivative.Evaluate(x);
                x -= step;
            }
            // truncate the approximation to two decimals before taking the integer part
            return (int)(System.Math.Floor(x * 100) / 100);
        }
        public Polynomial Derivative() {
            Polynomial result;
            if (degree == 0) {
                result = new Polynomial(0, 0);
            } else {
                Polynomial derivative = new Polynomial(0, degree - 1);
                // higher order of 0 will be dropped, not decremented so -1 is Zero 
                derivative.degree = degree - 1;
                for (int i = 0; i < degree; i++) {
                    // Power i takes (i + 1) times the next coefficient, so 2x^2 + 7x + 3 gives 7
                    // and 4, which is 4x + 7.
                    derivative.coefficients[i] = (i + 1) * coefficients[i + 1];
                }
                result = derivative;
            }
            return result;
        }
        public double Evaluate(double x) {
            double value = 0;
            for (int i = degree; i >= 0; i--) {
                // Horner's rule works from the top power down. For 2x^2 + 7x + 3 at x = 2 it goes
                // 2, then 2*2 + 7 = 11, then 11*2 + 3 = 25.
                value = value * x + coefficients[i];
            }
            return value;
        }
        public override bool Equals(object obj) {
            Polynomial other = obj as Polynomial;
            // Equality needs a matching degree, array length and every stored coefficient,
            // including any above degree.
            bool equal = other != null && degree == other.degree && coefficients.Length == other.coefficients.Length;
            if (equal) {
                for (int i = 0; i < coefficients.Length; i++) {
                    if (coefficients[i] != other.coefficients[i]) {
                        equal = false;
                        break;
                    }
                }
            }
            return equal;
        }
        public override string ToString() {
            string text;
            if (degree == -1) {
                text = "0";
            } else if (degree == 0) {
                text = coefficients[0].ToString();
            } else if (degree == 1) {
                text = coefficients[1] + "x + " + coefficients[0];
            } else {
                // Terms go from the highest power down and zero coefficients are skipped. A
                // negative coefficient is shown as ' - ' with its absolute value, so 2x^2 - 7x + 3
                // comes out in that form.
                JsonWriter builder = new JsonWriter(coefficients[degree] + "x^" + degree);
                for (int i = degree - 1; i >= 0; i--) {
                    if (coefficients[i] == 0) {
                        continue;
                    }
                    if (coefficients[i] > 0) {
                        builder.rW(" + ").rW(coefficients[i]);
                    } else if (coefficients[i] < 0) {
                        builder.rW(" - ").rW(-coefficients[i]);
                    }
                    if (i == 1) {
                        builder.rW("x");
                    } else if (i > 1) {
                        builder.rW("x^").rW(i);
                    }
                }
                text = builder.ToString();
            }
            return text;
        }
        public override int GetHashCode() {
            return base.GetHashCode();
        }
        private void UpdateDegree() {
            degree = 0;
            for (int i = coefficients.Length - 1; i >= 0; i--) {
                if (coefficients[i] != 0) {
                    degree = i;
                    break;
                }
            }
        }
        private Polynomial Combine(Polynomial other, bool add) {
            int maxDegree = System.Math.Max(degree, other.degree);
            Polynomial result = new Polynomial(0, maxDegree);
            // Terms beyond an operand's degree count as zero. So (x^2 + 1) minus x^2 leaves 1 with
            // degree 0, though the array keeps three slots.
            for (int i = 0; i <= maxDegree; i++) {
                if (i <= degree) {
                    result.coefficients[i] += coefficients[i];
                }
                if (i <= other.degree) {
                    if (add) {
                        result.coefficients[i] += other.coefficients[i];
                    } else {
                        result.coefficients[i] -= other.coefficients[i];
                    }
                }
            }
            result.UpdateDegree();
            return result;
        }
    }
}
