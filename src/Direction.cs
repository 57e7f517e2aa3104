/*
 * Holds a heading as a DirectionKind with change notification, turns it in quarter steps, and maps
 * directions and offsets given relative to that heading into absolute ones. Up is the reference
 * heading: under it a relative direction comes back unchanged, and the other headings rotate or
 * mirror it. HitTest builds on the relative-to-absolute mapping to place a rectangle beside an
 * anchor and collect the solid blocks across every layer of a game that overlap it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;

namespace Haplous {
	[DebuggerDisplay ("Direction: {Value}")]
	public sealed class Direction
		: Core.NotifyObject {
		/// <summary>
		/// Defaults to the enum's zero value when the parameterless constructor is used.
		/// </summary>
		private DirectionKind _value;

		public Direction() {}
		public Direction(DirectionKind value) { _value = value; }

		public DirectionKind Value {
			get { return _value; }
			// Goes through OnPropertyChanged with the backing field by reference, so the rotation
			// methods assign Value rather than _value to raise the notification.
			set { OnPropertyChanged ("Value", ref _value, value); }
		}

		public bool IsLeft { get { return _value == DirectionKind.Left; } }
		public bool IsRight { get { return _value == DirectionKind.Right; } }
		public bool IsUp { get { return _value == DirectionKind.Up; } }
		public bool IsDown { get { return _value == DirectionKind.Down; } }
		public bool IsNone { get { return _value == DirectionKind.None; } }
		/// <summary>
		/// None counts as neither vertical nor horizontal.
		/// </summary>
		public bool IsVertical
			{ get { return _value == DirectionKind.Up || _value == DirectionKind.Down; } }
		public bool IsHorizontal
			{ get { return _value == DirectionKind.Left || _value == DirectionKind.Right; } }

		/// <summary>
		/// A None heading matches no case, so it stays None and None is returned.
		/// </summary>
		public DirectionKind RotateClockwise() {
			switch (_value) {
				case DirectionKind.Up: Value = DirectionKind.Right; break;
				case DirectionKind.Down: Value = DirectionKind.Left; break;
				case DirectionKind.Left: Value = DirectionKind.Up; break;
				case DirectionKind.Right: Value = DirectionKind.Down; break;
			}
			return _value;
		}
		/// <summary>
		/// Here Left and Right name the turn, not a heading; Up, Down and None are rejected.
		/// </summary>
		public void Rotate(DirectionKind direction) {
			switch (direction) {
			case DirectionKind.Left: RotateCounterclockwise(); break;
			case DirectionKind.Right: RotateClockwise(); break;
			default: throw new ArgumentOutOfRangeException(
				"direction", "Only Left and Right are valid values of the 'direction' argument.");
			}
		}
		/// <summary>
		/// Mirror of RotateClockwise; for example Right becomes Up, and None is left as it is.
		/// </summary>
		public DirectionKind RotateCounterclockwise() {
			switch (_value) {
				case DirectionKind.Up: Value = DirectionKind.Left; break;
				case DirectionKind.Down: Value = DirectionKind.Right; break;
				case DirectionKind.Left: Value = DirectionKind.Down; break;
				case DirectionKind.Right: Value = DirectionKind.Up; break;
			}
			return _value;
		}

		/// <summary>
		/// Rotates the offset into the frame of the heading, e.g. heading Right with offset (2, 3)
		/// gives (3, -2), and heading Down gives (-2, 3).
		/// </summary>
		[NotNull, SuppressMessage ("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
		public PositionInt32 Translate([NotNull] PositionInt32 offset) {
			Validation.ValidateArgument (offset, "offset");
			switch (_value) {
			case DirectionKind.Up: return new PositionInt32 (offset.X, -offset.Y);
			case DirectionKind.Down: return new PositionInt32 (-offset.X, +offset.Y);
			case DirectionKind.Left: return new PositionInt32 (-offset.Y, +offset.X);
			case DirectionKind.Right: return new PositionInt32 (+offset.Y, -offset.X);
			// A None heading has no frame to rotate into, so it throws.
			default: throw new ArgumentOutOfRangeException ("offset", offset, "");
			}
		}
		/// <summary>
		/// Lazily yields every SolidGraphicBlock in any layer of the game whose area overlaps a
		/// rectangle of the given size placed at anchor shifted by offset along the absolute
		/// direction of relativeDirection.
		/// </summary>
		[NotNull]
		public IEnumerable<SolidGraphicBlock> HitTest(
		[NotNull] Game game,
		[NotNull] PositionInt32 anchor,
		[NotNull] PositionInt32 offset,
		DirectionKind relativeDirection,
		[NotNull] SizeInt32 size) {
			// Because the method uses yield return, these checks run only when enumeration begins,
			// not at the call.
			Validation.ValidateArgument(anchor, "anchor");
			Validation.ValidateArgument(offset, "offset");
			Validation.ValidateArgument(size, "size");
			Validation.ValidateArgument(game, "game");
			PositionInt32 position;
			// The switch is on the absolute direction; a None result, from a None heading or None
			// relative direction, tests at the anchor itself.
			switch (Translate (relativeDirection)) {
			case DirectionKind.None: position = anchor.Clone(); break;
			case DirectionKind.Up: position = new PositionInt32 (
				anchor.X + offset.X,
				anchor.Y - offset.Y);
				break;
			case DirectionKind.Down: position = new PositionInt32 (
				anchor.X - offset.X,
				anchor.Y + offset.Y);
				break;
			case DirectionKind.Left: position = new PositionInt32 (
				anchor.X - offset.Y,
				anchor.Y + offset.X);
				break;
			// With anchor (10, 10), offset (2, 3) and absolute Right, the tested position is (13,
			// 8).
			case DirectionKind.Right: position = new PositionInt32 (
				anchor.X + offset.Y,
				anchor.Y - offset.X);
				break;
			default: throw new ArgumentOutOfRangeException("Translate(relativeDirection)");
			}
			// Scans all elements of all layers on each enumeration; elements that are not
			// SolidGraphicBlock are skipped.
			foreach (Layer layer in game.Layers) {
				foreach (IElement element in layer.Elements) {
					var solid = element as SolidGraphicBlock;
					if (solid != null
					 && position.IsOverlapping(size, solid.Position, solid.Size, position)) {
						yield return solid;
					}
				}
			}
		}

		/// <summary>
		/// Returns the absolute <see cref="DirectionKind"/> obtained by applying
		/// <paramref name="relativeDirection"/> to the actual direction.
		/// </summary>
		/// <param name="relativeDirection">
		/// The direction relative to the actual direction. <see cref="DirectionKind.Up"/> yields
		/// the actual direction; <see cref="DirectionKind.None"/> yields <see cref="DirectionKind.None"/>.
		/// </param>
		/// <returns>
		/// The absolute direction that corresponds to <paramref name="relativeDirection"/>.
		/// </returns>
		public DirectionKind Translate(DirectionKind relativeDirection) {
			// Uses the current heading as the direction of travel.
			return Translate (_value, relativeDirection);
		}
		/// <summary>
		/// For example, travelling Left, relative Right maps to Up and relative Down maps to Right.
		/// </summary>
		public static DirectionKind Translate(DirectionKind directionOfTravel, DirectionKind relativeDirection) {
			switch (directionOfTravel) {
			case DirectionKind.None: return DirectionKind.None;
			// relativeDirection is returned as is, so under an Up heading no value is rejected.
			case DirectionKind.Up: return relativeDirection;
			case DirectionKind.Down: switch (relativeDirection) {
				case DirectionKind.None: return DirectionKind.None;
				case DirectionKind.Up: return DirectionKind.Down;
				case DirectionKind.Down: return DirectionKind.Up;
				case DirectionKind.Left: return DirectionKind.Right;
				case DirectionKind.Right: return DirectionKind.Left;
				default: throw new ArgumentOutOfRangeException ("relativeDirection", relativeDirection,
					"The value supplied in 'relativeDirection' is not a valid enumeration.");
				}
			case DirectionKind.Left: switch (relativeDirection) {
				case DirectionKind.None: return DirectionKind.None;
				case DirectionKind.Up: return DirectionKind.Left;
				case DirectionKind.Down: return DirectionKind.Right;
				case DirectionKind.Left: return DirectionKind.Down;
				case DirectionKind.Right: return DirectionKind.Up;
				default: throw new ArgumentOutOfRangeException ("relativeDirection", relativeDirection,
					"The value supplied in 'relativeDirection' is not a valid enumeration.");
				}
			case DirectionKind.Right: switch (relativeDirection) {
				case DirectionKind.None: return DirectionKind.None;
				case DirectionKind.Up: return DirectionKind.Right;
				case DirectionKind.Down: return DirectionKind.Left;
				case DirectionKind.Left: return DirectionKind.Up;
				case DirectionKind.Right: return DirectionKind.Down;
				default: throw new ArgumentOutOfRangeException ("relativeDirection", relativeDirection,
					"The value supplied in 'relativeDirection' is not a valid enumeration.");
				}
			default: throw new ArgumentOutOfRangeException ("directionOfTravel", directionOfTravel,
				"The value supplied in 'directionOfTravel' is not a valid enumeration.");
			}
		}
	}
}
