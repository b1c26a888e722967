/*
 * Prints identity-based and type-defined hash codes for a string, a second reference to it and a
 * plain object. It then calls OtherModule.Functions.Add with sum by reference for each value from
 * 0 to 9999, and prints sum with the elapsed time.
 */
using System;
using System.Runtime.CompilerServices;

namespace MainNameSpace
{
    /// <summary>
    /// Класс запуска.
    /// </summary>
    class MainClass
    {
        /// <summary>
        /// Prints the identity hash, which ignores any GetHashCode override, then the object's own
        /// GetHashCode result, so the two can be compared for one instance.
        /// </summary>
        static void PrintHashCodes(object o)
        {
            Console.WriteLine(RuntimeHelpers.GetHashCode(o));
            Console.WriteLine(o.GetHashCode());
        }

        static void ComputeIdentityHash(object o)
        {
            RuntimeHelpers.GetHashCode(o);
        }

        /// <summary>
        /// Returns true only when value1 is strictly smaller, printing a message then; equal values
        /// such as (3, 3) give false.
        /// </summary>
        static bool IsFirstLess(int value1, int value2)
        {
            if (value1 < value2)
            {
                Console.WriteLine("Yes, first is less");
                return true;
            }
            else
                return false;

        }

        /// <summary>
        /// Точка запуска программы.
        /// </summary>
        /// <param name="args">Аргументы запуска.</param>
        [STAThread]
        static void Main(string[] args)
        {

            var now = DateTime.Now;
            int count = 10000;
            int value = 0;
            var sum = 0;
            string str = new string('a', 1);
            // str2 refers to the same instance as str, so their identity hashes match, as do their
            // content hashes.
            var str2 = str;

            Console.WriteLine(RuntimeHelpers.GetHashCode(str));
            Console.WriteLine(RuntimeHelpers.GetHashCode(str2));
            Console.WriteLine(str.GetHashCode());
            Console.WriteLine(str2.GetHashCode());
            PrintHashCodes(str);
            PrintHashCodes(str2);
            var obj = new object();
            // The virtual call on obj2 still reaches the string override, so its GetHashCode line
            // matches str's.
            object obj2 = str;

            Console.WriteLine(RuntimeHelpers.GetHashCode(obj));
            Console.WriteLine(obj.GetHashCode());
            Console.WriteLine(RuntimeHelpers.GetHashCode(obj2));
            Console.WriteLine(obj2.GetHashCode());
            // Any exception from Add is swallowed and value still increments, so no value is
            // retried.
            while (value < count)
            {
                try
                {
                    OtherModule.Functions.Add(ref sum, value);
                }
                catch
                {
                }
                value++;
            }


            System.Text.StringBuilder sb;
            try
            {
                sb = new System.Text.StringBuilder();
                sb.Append("aaa");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            Console.WriteLine($"sum: {sum} time: {DateTime.Now - now}");
        }
    }

    struct IntBox
    {
        int i;
    }

}
