<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text"/>
  <xsl:template match="/Table">CREATE OR REPLACE PROCEDURE <xsl:value-of select="Name"/>_Select(<xsl:for-each select="Columns/Column[IsPrimaryKey='true']">p_<xsl:value-of select="Name"/> IN <xsl:value-of select="DataType"/>, </xsl:for-each>p_Cursor OUT SYS_REFCURSOR)
AS
BEGIN
    OPEN p_Cursor FOR
    SELECT <xsl:for-each select="Columns/Column"><xsl:value-of select="Name"/><xsl:if test="position()!=last()">, </xsl:if></xsl:for-each>
    FROM <xsl:value-of select="Name"/><xsl:for-each select="Columns/Column[IsPrimaryKey='true']">
      <xsl:choose><xsl:when test="position()=1">&#10;    WHERE </xsl:when><xsl:otherwise> AND </xsl:otherwise></xsl:choose><xsl:value-of select="Name"/> = p_<xsl:value-of select="Name"/></xsl:for-each>;
END;
</xsl:template>
</xsl:stylesheet>
