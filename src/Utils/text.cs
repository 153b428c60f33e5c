/*
 * Spells money amounts in English words: MoneyToText rounds to whole cents, spells the dollar part
 * through the recursive Words, and appends the cents as two digits.
 */
using System;

namespace Utils
{
    // texts made of numbers
    public static class text
    {
        static readonly string[] ones = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "ten",
            "eleven", "twelve", "thirteen", "fourteen", "fifteen", "sixteen", "seventeen", "eighteen", "nineteen" };
        static readonly string[] tens = { "", "", "twenty", "thirty", "forty", "fifty", "sixty", "seventy", "eighty", "ninety" };

        static string Words(long n)
        {
            // Each branch splits n by its largest place and recurses on the parts: 1234 becomes
            // "one thousand" then Words(234), "two hundred thirty-four".
            if (n < 20) return ones[n];
            if (n < 100) return tens[n / 10] + (n % 10 > 0 ? "-" + ones[n % 10] : "");
            if (n < 1000) return ones[n / 100] + " hundred" + (n % 100 > 0 ? " " + Words(n % 100) : "");
            if (n < 1000000) return Words(n / 1000) + " thousand" + (n % 1000 > 0 ? " " + Words(n % 1000) : "");
            return Words(n / 1000000) + " million" + (n % 1000000 > 0 ? " " + Words(n % 1000000) : "");
        }

        // an amount in words: "one hundred twenty-three dollars and 45 cents"
        public static string MoneyToText(double amount)
        {
            // Math.Abs drops the sign before rounding to cents, so 1.5 becomes 150 cents: one
            // dollar and 50 cents.
            long cents = (long)Math.Round(Math.Abs(amount) * 100);
            long dollars = cents / 100;
            // Singular only for exactly one dollar; the cents always take two digits, so 5 cents
            // prints as "05".
            return Words(dollars) + (dollars == 1 ? " dollar" : " dollars") + " and " + (cents % 100).ToString("00") + " cents";
        }
    }
}
