<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text"/>
  <xsl:template match="/Table">CREATE PROCEDURE [<xsl:value-of select="Name"/>_Select]<xsl:for-each select="Columns/Column[IsPrimaryKey='true']">
    <xsl:text>&#10;    @</xsl:text><xsl:value-of select="Name"/><xsl:text> </xsl:text><xsl:value-of select="ColumnType"/><xsl:if test="position()!=last()">,</xsl:if></xsl:for-each>
AS
BEGIN
    SET NOCOUNT ON;
    SELECT <xsl:for-each select="Columns/Column">[<xsl:value-of select="Name"/>]<xsl:if test="position()!=last()">, </xsl:if></xsl:for-each>
    FROM [<xsl:value-of select="Name"/>]<xsl:for-each select="Columns/Column[IsPrimaryKey='true']">
      <xsl:choose><xsl:when test="position()=1">&#10;    WHERE </xsl:when><xsl:otherwise> AND </xsl:otherwise></xsl:choose>[<xsl:value-of select="Name"/>] = @<xsl:value-of select="Name"/></xsl:for-each>;
END
</xsl:template>
</xsl:stylesheet>
