/*
 * Generic helpers for discarding a value and for comparing a value with its type's default, which
 * is null for reference types.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace DalbeVel.Utils
{
    public static class RefUtils
    {
        public static void Unused<T>(T unusedValue) { }

        public static bool IsNull<T>(T value)
            where T : class
        {
            return IsNullOrDefault(value);
        }

        public static bool IsNullOrDefault<T>(T value)
        {
            return object.Equals(value, default(T));
        }
    }
}
