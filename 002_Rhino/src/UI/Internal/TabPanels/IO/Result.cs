/*
 * Result and Option are small sum types built from records: a Result is an Ok carrying a value or
 * an Err carrying an error, and an Option is a Some or a None. Flags set in the base constructors
 * let callers test which case they hold, then cast to the subtype to read its payload.
 */
using System;

namespace Rhino.UI.Internal.TabPanels.IO
{
    internal static class Result
    {
        /// <summary>
        /// A success with no meaningful value carries bool true, which is why helpers return
        /// Result&lt;bool, E&gt;.
        /// </summary>
        public static Ok<bool, E> Ok<E>() => new(true);
        public static Ok<T, E> Ok<T, E>(T value) => new(value);
        public static Err<bool, E> Err<E>(E err) => new(err);
        public static Err<T, E> Err<T, E>(E err) => new(err);

    }

    internal sealed record Ok<T, E> : Result<T, E>
    {
        public T Value { get; }

        public Ok(T value)
            : base(true)
        {
            this.Value = value;
        }
    }

    internal sealed record Err<T, E> : Result<T, E>
    {
        public E Error { get; }

        public Err(E error)
            : base(false)
        {
            Error = error;
        }
    }


    internal abstract record Result<T, E>
    {
        public bool IsOk { get; }
        public bool IsErr { get; }

        /// <summary>
        /// Both flags are set from the one argument, so exactly one of IsOk and IsErr is true.
        /// </summary>
        public Result(bool isOk)
        {
            IsOk = isOk;
            IsErr = !isOk;
        }
    }

    internal record Option
    {
        /// <summary>
        /// Wraps <paramref name="value"/> in a <see cref="Some{T}"/>.
        /// </summary>
        public static Option<T> Ok<T>(T value) => Option<T>.Some(value);

        /// <summary>
        /// This None is untyped. The implicit conversion on Option&lt;T&gt; turns it into
        /// None&lt;T&gt;, so it can serve any T, as Maybe does here.
        /// </summary>
        public static Option None => new();

        /// <summary>
        /// Returns a Some or a None depending on whether <paramref name="value"/> is null.
        /// </summary>
        public static Option<T> Maybe<T>(T value) where T : class =>
            value == null
                ? None
                : Ok(value);
    }

    /// <summary>
    /// A value that may or may not exist: either <see cref="Some{T}"/> or <see cref="None{T}"/>.
    /// </summary>
    internal abstract record Option<T> : IOption<T>, IMaybe<T>
    {
        public abstract T UnwrapOr(T defaultValue);
        public abstract T UnwrapOr(Func<T> defaultValue);
        public abstract T UnwrapOr(Lazy<T> defaultValue);
        public abstract Option<U> Map<U>(Func<T, U> map);
        public abstract Option<U> Cast<U>();
        public abstract T Unwrap();

        protected bool ResultIsSome { get; }
        protected bool ResultIsNone { get; } = true;

        protected Option(bool isSome)
        {
            ResultIsSome = isSome;
            ResultIsNone = !isSome;
        }

        public static Option<T> None => new None<T>();

        public static Option<T> Some(T value) => new Some<T>(value);

        public static Option<T> Maybe(T value) =>
            value == null
                ? None
                : Some(value);

        public bool IsSome() => ResultIsSome;

        public bool IsNone() => ResultIsNone;

        /// <summary>
        /// A plain value converts to Some, or to None when it is null.
        /// </summary>
        public static implicit operator Option<T>(T value) =>
            value == null
                ? Option.None
                : Some(value);

        public static implicit operator Option<T>(Option none) => None;
    }

    internal sealed partial record Some<T> : Option<T>
    {
        public T Value { get; }

        public Some(T value)
            : base(true)
        {
            // Null is refused here, so Value is never null. ResultIsSome is fixed true by
            // base(true), so its checks in this type always take the value branch.
            if (value == null)
                throw new NullReferenceException(nameof(value));
            Value = value;
        }

        public override T UnwrapOr(T defaultValue) => ResultIsSome ? Value : defaultValue;

        public override T UnwrapOr(Func<T> defaultValue) => ResultIsSome ? Value : defaultValue();

        public override T UnwrapOr(Lazy<T> defaultValue) => ResultIsSome ? Value : defaultValue.Value;

        public override Option<U> Map<U>(Func<T, U> map)
        {
            if (map == null)
                return Option.None;
            if (IsNone())
                return Option.None;
            // The result passes through the implicit conversion, so a mapper returning null yields
            // None.
            return map(Value);
        }

        /// <summary>
        /// A runtime type test: a value not of type U gives None rather than throwing.
        /// </summary>
        public override Option<U> Cast<U>() => Value is U cast ? Option<U>.Some(cast) : Option.None;

        public override T Unwrap() => Value;
    }

    internal sealed record None<T> : Option<T>
    {
        public None()
            : base(false)
        {
        }

        public override T UnwrapOr(T defaultValue) => defaultValue;

        public override T UnwrapOr(Func<T> defaultValue) => defaultValue();

        public override T UnwrapOr(Lazy<T> defaultValue) => defaultValue.Value;

        public override Option<U> Map<U>(Func<T, U> map) => Option.None;

        public override Option<U> Cast<U>() => Option.None;

        /// <summary>
        /// Throws NullReferenceException. UnwrapOr is the non-throwing way to read an Option that
        /// may be None.
        /// </summary>
        public override T Unwrap() => throw new NullReferenceException("Value is None");
    }
}
