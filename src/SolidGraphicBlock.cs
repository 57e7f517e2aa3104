/*
 * Abstract base for graphic blocks that take part in collisions; it passes the game and name to
 * GraphicBlock and supplies two overridable collision hooks.
 */
using System;
using JetBrains.Annotations;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace Haplous {
   [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
   [DebuggerDisplay("SolidGraphicBlock: Name={Name}; Position={_position.X),{_position.Y); Size={_size.Width),{_size.Height)")]
   [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance")]
   public abstract class SolidGraphicBlock : GraphicBlock, ISolidGraphicBlock {
      protected SolidGraphicBlock([NotNull]Game game, [NotNull]String name)
         : base(game, name) { }

      #region SolidGraphicBlock Members

      /// <summary>
      /// Ignores every argument and always answers Bounce; subclasses override it to choose another
      /// OutcomeKind from the old and new position and size.
      /// </summary>
      public virtual OutcomeKind OnColliding([NotNull]SolidGraphicBlock item, [NotNull]PositionInt32 oldPosition, [NotNull]SizeInt32 oldSize, [NotNull]PositionInt32 newPosition, [NotNull]SizeInt32 newSize) {
         return OutcomeKind.Bounce;
      }

      /// <summary>
      /// Empty by default, so subclasses only override it when they need to react.
      /// </summary>
      public virtual void OnCollision([NotNull]SolidGraphicBlock item, OutcomeKind anticipatedOutcome) { }

      #endregion
   }
}
